using System.IO;
using Start;
using UnityEngine;
using Xunit;

// The engine stand-in is one static engine per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Loads a scene afresh and runs command lines as a player types them.</summary>
    public class Play
    {
        readonly StringWriter output = new StringWriter();
        readonly Commands commands;

        public Play(int scene)
        {
            Scenes.Setup();
            Time.timeScale = 1;
            Engine.QuitRequested = false;
            Engine.Events.Clear();
            Random.InitState(1);
            Engine.LoadSceneNow(scene);
            commands = new Commands(output);
        }

        /// <summary>Runs the lines and returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            output.GetStringBuilder().Clear();
            foreach (string line in lines)
                Assert.True(commands.Run(line), "not a command: " + line);
            return output.ToString();
        }
    }
}
