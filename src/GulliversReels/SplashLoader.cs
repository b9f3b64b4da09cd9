/*
 * Loads SplashScreen.jpg from StreamingAssets at runtime and shows it in an Image under a root
 * object that stays hidden until the picture has loaded. It then hands the sprite to
 * LORVARENGameAttributes.gameLoadingIcon. The object survives scene loads and destroys itself when
 * done, whether or not loading succeeded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.GulliversReels
{
    public class SplashLoader : MonoBehaviour
    {
        [SerializeField] protected Image _splashImage;
        [SerializeField] protected GameObject _rootObject;

        protected void Awake()
        {
            DontDestroyOnLoad(gameObject);

            if (_rootObject != null)
            {
                _rootObject.SetActive(false);
            }
        }

        protected IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            var imagePath = System.IO.Path.Combine(Application.streamingAssetsPath, "SplashScreen.jpg");
            if (!imagePath.Contains("://"))
                imagePath = "file://" + imagePath;
            
            Debug.Log(imagePath);
            
            WWW www = new WWW(imagePath);
            yield return www;

            if (www.error != null)
            {
                Debug.LogError("Could not load SplashScreen.jpg: " + www.error);
            }
            else
            {
                // The 1x1 texture is a placeholder; LoadImageIntoTexture resizes it to the image's
                // own size.
                var loadedTexture = new Texture2D(1, 1);
                www.LoadImageIntoTexture(loadedTexture);

                Debug.Log("Loaded SplashScreen.jpg");

                var loadedSprite = Sprite.Create(loadedTexture,
                    new Rect(0, 0, loadedTexture.width, loadedTexture.height), Vector2.zero);
                
                if (_splashImage != null)
                {
                    _splashImage.sprite = loadedSprite;
                }

                if (_rootObject != null)
                {
                    _rootObject.SetActive(true);
                }

                yield return new WaitForSeconds(0.1f);

                LORVARENGameAttributes.gameLoadingIcon = loadedSprite;
            }
            
            Destroy(gameObject);
        }
    }
}
