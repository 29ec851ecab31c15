using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Job 1: the main menu's camera views, its credit buttons and Play.</summary>
    public class MainMenuTests
    {
        [Fact]
        public void CameraCyclesViewsCreditsOpenAddressesAndPlayLoadsTheGame()
        {
            // The first frame puts the camera at the first view (before it, the builder's place);
            // 8 s later the fades have moved it on to the next.
            Play play = new Play(0);
            string[] views = play.Run("wait 1", "show", "wait 8", "show").Split('\n')
                .Where(l => l.StartsWith("view: camera at")).ToArray();
            Assert.Equal(2, views.Length);
            Assert.NotEqual(views[0], views[1]);

            Assert.Contains("url: https://github.com/coder-example", play.Run("click Button_Zenvovo_Github", "show"));
            Assert.Contains("screen: scene 1", play.Run("click PlayGame", "wait 2", "show"));
        }
    }
}
