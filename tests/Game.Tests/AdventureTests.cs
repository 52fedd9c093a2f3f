using System;
using System.Linq;
using Game;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    // Issue 5: the main screen after login.
    public class AdventureTests : GameRun
    {
        readonly ITestOutputHelper output;
        public AdventureTests(ITestOutputHelper output) { this.output = output; }

        void Enter()
        {
            NetWork.WebHost = server.Address;
            Messenger.Broadcast(NotifyTypes.EnterGame);
            Wait(3);
        }

        [Fact]
        public void Scratch()
        {
            var err = new System.IO.StringWriter(); Console.SetError(err);
            Enter();
            output.WriteLine(err.ToString());
            output.WriteLine(ScreenText());
            lock (requests) output.WriteLine(string.Join("\n", requests));
        }
    }
}
