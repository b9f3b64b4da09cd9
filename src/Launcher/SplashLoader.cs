/*
 * Shows a splash image, read from the streaming assets folder, on a canvas that stays alive across
 * scene loads, then tears it down on request. Awake records the instance, marks both objects
 * persistent and hides the canvas. Start loads the JPEG a frame later, turns it into a sprite,
 * reveals the canvas and publishes the same sprite as LORVARENGameAttributes.gameLoadingIcon.
 * CloseSplash is the static exit point that destroys the splash objects and the shared sprite with
 * its texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

namespace LordeLix.Launcher
{
    public class SplashLoader : MonoBehaviour
    {
        /// <summary>
        /// Holds the most recently awakened loader, because each Awake overwrites it; CloseSplash
        /// reaches the splash only through this reference.
        /// </summary>
        public static SplashLoader instance;

        [SerializeField]
        protected Image _splashImage;

        [SerializeField]
        protected GameObject _rootObject;

        protected void Awake()
        {
            instance = this;
            // Both this object and the canvas root are kept across scene loads, so the splash
            // survives until CloseSplash is called.
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(_rootObject);            
           
            Canvas rootCanvas = _rootObject.GetComponent<Canvas>();
            if(rootCanvas != null)
            {
                // A sorting order of 99 draws this canvas above any canvas with a lower sorting
                // order.
                rootCanvas.sortingOrder = 99;
            }

            if(_rootObject != null)
            {
                _rootObject.SetActive( false );
            }
        }

        protected IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();

            string path = Path.Combine( Application.streamingAssetsPath, "SplashScreen.jpg");
            if(-1 == path.IndexOf("://")) // Not containing ://
            {
                path = "file://" + path;
            }
                       
            Debug.Log( path );
                       
            WWW www = new WWW( path );
            yield return www;

            if(www.error != null)
            {
                Debug.LogError( "Could not load SplashScreen.jpg: " + www.error);
            }
            else
            {
                // LoadImageIntoTexture resizes this 1x1 texture to the JPEG's own dimensions.
                Texture2D result = new Texture2D( 1, 1 );
                www.LoadImageIntoTexture( result );
                Debug.Log( "Loaded SplashScreen.jpg" );
                // The rect covers the whole texture, and a Vector2.zero pivot puts the sprite
                // origin at its bottom-left corner.
                Sprite sprite = Sprite.Create( result, new Rect( 0.0f, 0.0f, result.width, result.height ), Vector2.zero );

                if(_splashImage != null)
                {
                    _splashImage.sprite = sprite;
                }

                if(_rootObject != null)
                {
                    _rootObject.SetActive(true);
                }

                yield return new WaitForSeconds(0.1f);

                LORVARENGameAttributes.gameLoadingIcon = sprite ;
            }
        }


        public static void CloseSplash()
        {
            if (instance != null)
            {
                // Unity's Destroy takes effect after the current update, so the lines below can
                // still reach these objects.
                Destroy(instance._rootObject);
                Destroy(instance.gameObject);

                instance._rootObject.SetActive(false);
                if (LORVARENGameAttributes.gameLoadingIcon != null)
                {
                    // The texture is destroyed on its own because destroying a sprite does not
                    // free the texture it was built from.
                    Destroy(LORVARENGameAttributes.gameLoadingIcon.texture);
                    Destroy(LORVARENGameAttributes.gameLoadingIcon);
                }
                LORVARENGameAttributes.gameLoadingIcon = null;
            }
        }
    }
}
