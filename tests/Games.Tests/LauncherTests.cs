/*
 * Plays the Launcher scene for one second and checks that the splash canvas is shown with a
 * textured image, the same sprite held in LORVARENGameAttributes.gameLoadingIcon. After
 * SplashLoader.CloseSplash and a short wait, the canvas, that shared icon and the whole objects
 * listing are gone.
 */
using System.IO;
using Host;
using LordeLix.Launcher;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void SplashShowsTheLoadedImageUntilClosed()
        {
            Session session = new Session("Launcher");
            session.Execute("wait 1", TextWriter.Null);

            GameObject root = Engine.Find("SplashCanvas");
            Sprite sprite = Engine.Find("SplashImage").GetComponent<Image>().sprite;
            Assert.True(root.activeInHierarchy);
            Assert.True(sprite != null && sprite.texture != null);
            Assert.True(LORVARENGameAttributes.gameLoadingIcon == sprite);

            SplashLoader.CloseSplash();
            session.Execute("wait 0.1", TextWriter.Null);
            StringWriter objects = new StringWriter();
            session.Execute("objects", objects);

            // root still holds its old reference, so this relies on the engine's == treating a
            // destroyed object as null.
            Assert.True(root == null);
            Assert.True(LORVARENGameAttributes.gameLoadingIcon == null);
            Assert.Equal("", objects.ToString());
        }
    }
}
