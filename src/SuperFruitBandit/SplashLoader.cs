/*
 * Loads SplashScreen.jpg from StreamingAssets, shows it and hands it to the game as the loading
 * icon, then destroys itself. Awake keeps the object across scene loads and hides the root until
 * the image is ready. Start waits for the end of the frame, then loads the file through WWW as a
 * URL. On success it builds a sprite, assigns it to the image, shows the root, waits 0.1 s and
 * publishes the sprite. On an error it only logs. The object is destroyed in both cases.
 */
using System.Collections;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.SuperFruitBandit {
    public class SplashLoader : MonoBehaviour {
        [SerializeField] protected Image _splashImage;
        [SerializeField] protected GameObject _rootObject;

        protected void Awake() {
            DontDestroyOnLoad(gameObject);
            if (_rootObject != null) {
                _rootObject.SetActive(false);
            }
        }

        protected IEnumerator Start() {

            yield return new WaitForEndOfFrame();

            string path = Path.Combine(Application.streamingAssetsPath, "SplashScreen.jpg");

            if (!path.Contains("://"))
                path = "file://" + path;

            Debug.Log(path);

            WWW www = new WWW(path);
            yield return www;
            if (www.error != null) {
                Debug.LogError("Could not load SplashScreen.jpg: " + www.error);
            }
            else {
                // The 1x1 size is only a starting point; LoadImageIntoTexture resizes the texture
                // to the image's actual dimensions.
                Texture2D texture = new Texture2D(1, 1);
                www.LoadImageIntoTexture(texture);

                Debug.Log("Loaded SplashScreen.jpg");

                // The sprite covers the whole texture with its pivot at the bottom-left corner.
                Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

                if (_splashImage != null) {
                    _splashImage.sprite = newSprite;
                }

                if (_rootObject != null) {
                    _rootObject.SetActive(true);
                }

                yield return new WaitForSeconds(0.1f);

                ITGGameAttributes.gameLoadingIcon = newSprite;
            }
            Destroy(gameObject);
        }
    }
}
