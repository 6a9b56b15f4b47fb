/*
 * Checks the pair variant of the find game. Play boots the start scene, registers the test find
 * level, loads its pair scene and runs two frames before it returns the logic singleton. One test
 * checks which words are listed and which items can be clicked. The other checks that six taps on
 * empty background black out the screen until it times out.
 */
using System.Linq;
using EngineHost;
using TimeTrap.Tests.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class FindPairTests : Game
    {
        private static GameLogicFindPair Play()
        {
            Boot();
            FindLevel.Register();
            Host.LoadScene(FindLevel.PairName);
            // Two frames let the scene's start-up code run before the singleton is read.
            Host.Frame(2);
            return GameLogicFindPair.Instance;
        }

        [Fact]
        public void SetUpListsEachPairOnceWithItsCountAndMakesBothItemsClickable()
        {
            GameLogicFindPair logic = Play();
            var words = logic.TextPanel.GetComponentsInChildren<TaskObjectScript>();
            Assert.Equal(new[] { "clock x2", "vase x2" }, words.Select(w => w.TextScript.text).OrderBy(t => t));
            Assert.Equal(new[] { "clock", "clock", "vase", "vase" }, logic.activeItems.Select(i => i.name).OrderBy(n => n));
            Assert.All(logic.activeItems, i => Assert.True(i.GetComponent<Button>().interactable && i.GetComponent<CanvasGroup>().blocksRaycasts));
            Assert.False(GameObject.Find("Items").transform.Find("cup").gameObject.activeSelf);
            Assert.NotNull(GameObject.Find("BackgroundArt").GetComponent<BackCatcher>());
            Assert.False(logic.isEndGame);
        }

        [Fact]
        public void SixWrongTapsBlackThePairScreen()
        {
            GameLogicFindPair logic = Play();
            // A point 64 units below the background's centre, clear of the items.
            Vector3 empty = GameObject.Find("BackgroundArt").transform.position + new Vector3(0, -64);
            for (int i = 0; i < 6; i++) Host.Tap(empty.x, empty.y);
            Assert.True(logic.black.activeSelf);
            Assert.Equal(1, logic.countBlackScreen);
            // The black screen lasts about three seconds; 3.1 seconds hides it and clears the miss
            // count.
            Host.Run(3.1f);
            Assert.False(logic.black.activeSelf);
            Assert.Equal(0, logic.countPress);
        }
    }
}
