using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.JackpotJello {

	/// <summary>
	/// Load the SplashScreen.jpg from the StreamingAssets folder and stores it in the base file for loading later
	/// Required for games to load into online Dynamic Lobby Images
	/// </summary>
	public class SplashLoader : MonoBehaviour {

		#region Variables

		#region Serialized Variables

		// Image object to assign splashscreen image to 
		[SerializeField]
		protected Image _splashImage;

		// Root object to activate after the splashscreen is loaded (all other scripts should be on this inactive) 
		[SerializeField]
		protected GameObject _rootObject;

		#endregion

		#endregion



		#region Methods

		#region Unity Methods

		/// <summary>
		/// When this script is starting. This should be attached to the Root object
		/// </summary>
		protected void Awake() {
			// Don't destroy this on load, otherwise it will be pointless
			DontDestroyOnLoad(gameObject);

			// Disable all child objects until all scripts have loaded and are ready to handle start times
			if (_rootObject != null)
				_rootObject.SetActive(false);
		}

		/// <summary>
		/// When this script is starting.
		/// </summary>
		protected IEnumerator Start() {
			yield return new WaitForEndOfFrame();

			// Find the file path on the different kind of platforms
			string filePath = Path.Combine(Application.streamingAssetsPath, "SplashScreen.jpg");
			if (!filePath.Contains("://"))
				filePath = "file://" + filePath;

			Debug.Log(filePath);

			// Load the file path
			WWW WWWFile = new WWW(filePath);
			// Yielding the WWW suspends until the load finishes or fails.
			yield return WWWFile;
			if (WWWFile.error != null) {
				Debug.LogError("Could not load SplashScreen.jpg: " + WWWFile.error);

				// Display the other objects even without a splash image
				if (_rootObject != null)
					_rootObject.SetActive(true);
			} else {
				// The 1x1 size is a placeholder; LoadImageIntoTexture resizes the texture to the
				// image.
				Texture2D texture = new Texture2D(1, 1);
				WWWFile.LoadImageIntoTexture(texture);
				Debug.Log("Loaded SplashScreen.jpg");

				// Create Sprite and assign to the Image object
				Sprite splashSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.zero);
				if (_splashImage != null)
					_splashImage.sprite = splashSprite;

				// Display the other objects when loaded
				if (_rootObject != null)
					_rootObject.SetActive(true);
				yield return new WaitForSeconds(0.1f);

				// Assign sprite to Base Monobehaiviour object
				LORVARENGameAttributes.gameLoadingIcon = splashSprite;
			}

			// Destroy parent object, there is no need to keep it
			Destroy(gameObject);
		}

		#endregion

		#endregion

	}

}
