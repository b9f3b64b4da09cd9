/*
 * Loads SplashScreen.jpg from the streaming assets folder at startup, shows it on a UI Image, and
 * hands the same sprite to ITGGameAttributes.gameLoadingIcon. The object survives scene loads
 * while this runs and destroys itself once loading finishes or fails. _rootObject stays hidden
 * until an image has arrived.
 */
using System.Collections;
using System.IO;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.UI;

namespace LordeLix.RenreMex 
{
    public class SplashLoader : MonoBehaviour
    {
        [SerializeField]
        protected Image _splashImage;
        [SerializeField]
        protected GameObject _rootObject;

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

            string path = Path.Combine(Application.streamingAssetsPath, "SplashScreen.jpg");
            if (!path.Contains ("://")) 
            {
                path = "file://" + path;
            }
            
            Debug.Log (path);
            
            var www = new WWW (path);
            yield return www;
            
            if (www.error != null)
            {
                Debug.LogError("Could not load SplashScreen.jpg: " + www.error);
            }
            else
            {   
                // A 1×1 placeholder. LoadImageIntoTexture resizes it to the image's real size, so
                // the sprite rect below covers the whole picture.
                var splashTexture = new Texture2D(1, 1);
                www.LoadImageIntoTexture(splashTexture);
                
                Debug.Log("Loaded SplashScreen.jpg");

                var sprite = Sprite.Create(splashTexture, new Rect(0f, 0f, splashTexture.width, splashTexture.height), Vector2.zero);
                if (_splashImage != null)
                {
                    _splashImage.sprite = sprite;
                }

                if (_rootObject != null)
                {
                    _rootObject.SetActive(true);
                }

                yield return new WaitForSeconds(0.1f);

                ITGGameAttributes.gameLoadingIcon = sprite;
            }

            Destroy(gameObject);
        }
    }
}
