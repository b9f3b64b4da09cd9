/*
 * Starts the Template scene from cleared PlayerPrefs and checks that it reaches the main game with
 * its default credit and bet. The session's "state" command must report the same values.
 */
using System.IO;
using Host;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Games.Tests
{
    public class TemplateTests
    {
        [Fact]
        public void TemplateStartsAndReachesTheMainGameWithTheStartingCreditAndBet()
        {
            // The demo's starting credit and bet come from PlayerPrefs when set there.
            Engine.ResetPlayerPrefs();
            // Built directly instead of through the ScenePlay helpers, so no server is involved
            // and output from the wait goes to TextWriter.Null.
            Session session = new Session("Template");
            session.Execute("wait 3", TextWriter.Null);

            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            Assert.Equal(0, IGB_GameStageHandler.CurrentStage);
            Assert.True(Engine.Find("Main").activeInHierarchy);
            Assert.Equal(1000000, IG_CreditManager.Credit);
            Assert.Equal(500, IG_BetManager.CurrentBet);
            Assert.Equal(5000, IG_BetManager.TotalBet);
            Assert.Equal(IG_CreditManager.FormatCurrency(1000000, false), Engine.Find("Bar/Credit").GetComponent<TextMesh>().text);
            Assert.Equal(IG_CreditManager.FormatCurrency(500, false), Engine.Find("Bar/Bet").GetComponent<TextMesh>().text);
            Assert.Equal("Welcome", Engine.Find("MessageBox/Panel/Title").GetComponent<TextMesh>().text);

            // The state command writes a text report; only two of its lines are checked, as
            // substrings.
            StringWriter state = new StringWriter();
            session.Execute("state", state);
            Assert.Contains("states: MAIN_GAME (current MAIN_GAME)", state.ToString());
            Assert.Contains("credit: 1000000", state.ToString());
        }
    }
}
