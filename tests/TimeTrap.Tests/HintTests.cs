using System.Linq;
using EngineHost;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class HintTests : Game
    {
        private static GameButtonsPanel LoadLevel(string scene = "Catacomb", bool nextStep = false)
        {
            HintLevel.Register(scene, nextStep);
            Boot();
            Host.LoadScene(scene);
            Host.Frame(2);
            return GameButtonsPanel.Instance;
        }

        private static float HintAlpha(GameButtonsPanel panel) => GameObject.Find("GuiPanel/Hint").GetComponent<Image>().color.a;

        [Fact]
        public void HintLassoesAnActiveItemThenRecharges()
        {
            GameButtonsPanel panel = LoadLevel();
            var find = GameLogicFind.Instance;
            Assert.Equal(3, find.activeItems.Count);

            panel.Hits();
            GameObject lasso = GameObject.Find("HintLasso");
            Assert.NotNull(lasso);
            Assert.Contains(find.activeItems, item => item.GetComponent<PickItem>().lassoGO == lasso);
            Assert.Equal(1, panel.countHint);
            Assert.Equal("00:30", panel.timer.text);
            Assert.Equal(0f, HintAlpha(panel));
            Host.Run(3.2f);
            Assert.Null(GameObject.Find("HintLasso"));
            Assert.Equal("00:27", panel.timer.text);
            Host.Run(30f);
            Assert.False(panel.timer.gameObject.activeSelf);
            Assert.Equal(1f, HintAlpha(panel));
            panel.Hits();
            Assert.Equal(2, panel.countHint);
        }

        [Fact]
        public void PhotoHintShowsTheItemPictureForOnePreviewHint()
        {
            GameButtonsPanel panel = LoadLevel();
            var words = GameObject.Find("GuiPanel/TaskPanel/TextPanel").GetComponentsInChildren<TaskObjectScript>();
            Assert.Equal(3, words.Length);

            panel.OnButtonClickScope();
            Assert.All(words, w => Assert.True(w.HighlightImageScript.enabled && w.ButtonScript.interactable));
            words[0].TaskTextPressed();
            Assert.All(words, w => Assert.False(w.HighlightImageScript.enabled));
            Assert.True(panel.photoHintBG.activeSelf);
            Sprite picture = GameObject.Find("GuiPanel/PhotoHintBG/Photo").GetComponent<Image>().sprite;
            Assert.Same(GameObject.Find("LevelCanvas/BG/Items/" + words[0].ItemName).GetComponent<Image>().sprite, picture);
            Assert.Equal(2, AppController.Instance.nortevikPlayer.FeaturePreviewHint);
            Assert.Equal("2", GameLogicFind.Instance.scope.text);
            panel.CloseLight();
            Assert.False(panel.photoHintBG.activeSelf);
        }
    }
}
