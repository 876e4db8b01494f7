/*
 * Checks two pieces of UI on a fresh in-process engine: the back-button manager, where escape runs
 * only the latest registered action, and the confirmation dialog, which runs the chosen callback
 * on a click and then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BackTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts on a reset engine with
        /// its own save folder.
        /// </summary>
        public BackTests()
        {
            GameHost.ResetEngine();
        }

        [Fact]
        public void EscapeRunsTheLatestBackActionOnly()
        {
            BackbtnManager back = GameHost.Make<BackbtnManager>();
            var ran = new List<string>();
            back.RegisterBackAction(() => ran.Add("menu"));
            back.RegisterBackAction(() => ran.Add("dialog"));

            Input.PressKey(KeyCode.Escape);
            Engine.Frame();

            Assert.Equal(new[] { "dialog" }, ran);
            Assert.False(back.IsBackEmpty);
            back.DePopSpecificAction(null);
            Input.PressKey(KeyCode.Escape);
            Engine.Frame();
            Assert.Equal(new[] { "dialog", "menu" }, ran);
            Assert.True(back.IsBackEmpty);
        }

        [Fact]
        public void ConfirmationAnswersYesThenCloses()
        {
            CanvasConfirmation dialog = GameHost.Make<CanvasConfirmation>();
            string answer = null;
            dialog.Initialize("LEADER_DELETE", () => answer = "yes", () => answer = "no");

            Assert.Equal("Yes", dialog.YesText.text);
            Assert.False(dialog.OkButton.gameObject.activeSelf);
            dialog.YesButton.onClick.Invoke();
            Engine.Frame();

            Assert.Equal("yes", answer);
            // Unity's overloaded equality treats a destroyed object as null, so this shows the
            // dialog destroyed itself within that frame.
            Assert.True(dialog == null);
        }
    }
}
