/*
 * Checks the UI plumbing against the in-process Engine: the toast's timed message box, the screen
 * state stack with its enter and exit callbacks, message boxes that answer through their result
 * callback, and the hierarchical state machine's transitions. Each test calls Engine.Reset before
 * and after its work. Time moves only through Engine.Frame, so the durations here are counted in
 * frames of 0.1 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ScreenPlumbingTests
    {
        /// <summary>
        /// Logs each lifecycle call into the owner list as the action followed by the state's Name,
        /// which the tests expect to be the class name, e.g. "enter Idle".
        /// </summary>
        class Step : State<List<string>>
        {
            public Step(List<string> log, HierarchicalStateMachine hsm) : base(log, hsm) { }
            public override void OnEnter() { owner.Add("enter " + Name); }
            public override void OnUpdate() { owner.Add("update " + Name); }
            public override void OnExit() { owner.Add("exit " + Name); }
        }

        class Idle : Step { public Idle(List<string> log, HierarchicalStateMachine hsm) : base(log, hsm) { } }

        class Busy : Step { public Busy(List<string> log, HierarchicalStateMachine hsm) : base(log, hsm) { } }

        /// <summary>
        /// Advances the engine by count frames of 0.1 seconds each, so Frames(15) moves time on by
        /// 1.5 seconds.
        /// </summary>
        static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame(0.1f);
        }

        [Fact]
        public void ToastShowsTheTextInItsBoxAndClosesItAFullDurationAfterTheLatestText()
        {
            Engine.Reset();
            var ui = new GameObject("UI");
            var boxes = ui.AddComponent<MessageBoxManager>();
            var toast = ui.AddComponent<ToastViewModel>();
            Frames(1);

            ToastViewModel.Instance.ShowText("Saved");
            Assert.Equal("Saved", toast.Description);
            Assert.Equal(new[] { "ToastMessageBox" }, boxes.PendingBoxes.ConvertAll(box => box.Key));
            // The text is shown again at 1.5 seconds. Fifteen more frames, 1.5 seconds after the
            // new text, still leave exactly one toast box, so the repeat does not add a second
            // box. Ten frames after that, 2.5 seconds after the new text, the box is gone.
            Frames(15);
            ToastViewModel.Instance.ShowText("Saved again");
            Frames(15);
            Assert.Equal("Saved again", toast.Description);
            Assert.Single(boxes.PendingBoxes);
            Frames(10);
            Assert.Empty(boxes.PendingBoxes);
            Engine.Reset();
        }

        [Fact]
        public void ScreenStatesRunExitThenEnterAndBoxesAnswerThroughTheirCallback()
        {
            Engine.Reset();
            var ui = new GameObject("UI");
            ui.AddComponent<ScreenManagerEx>();
            ui.AddComponent<MessageBoxManager>();
            var screens = ScreenManagerEx.Instance;
            var log = new List<string>();
            screens.RegisterStateEvent("MainMenu", () => log.Add("enter MainMenu"), () => log.Add("exit MainMenu"));
            // A second registration for the same screen adds its enter callback to the first one,
            // so entering MainMenu logs both entries in the order they were registered.
            screens.RegisterStateEvent("MainMenu", () => log.Add("enter MainMenu again"));
            screens.RegisterStateEvent("SkinMenu", () => log.Add("enter SkinMenu"), () => log.Add("exit SkinMenu"));
            // MainMenu already sits at the bottom of the stack, so this push logs MainMenu's exit
            // before SkinMenu's enter. The registrations above did not log an enter for MainMenu.
            screens.PushState("SkinMenu");
            Assert.Equal("SkinMenu", screens.CurrentState);
            screens.PopState();
            // The second pop finds only the bottom screen and leaves it in place, logging nothing,
            // as the expected States and log show.
            screens.PopState();
            Assert.Equal(new[] { "MainMenu" }, screens.States);
            Assert.Equal(new[] { "exit MainMenu", "enter SkinMenu", "exit SkinMenu", "enter MainMenu", "enter MainMenu again" }, log);

            var boxes = MessageBoxManager.Instance;
            log.Clear();
            boxes.RegisterStateEvent("ExitMessagebox", () => log.Add("open"), () => log.Add("close"));
            var args = new MessageBoxManager.MessageBoxArgs
            {
                messageText = "Quit?",
                resultCallback = result =>
                {
                    log.Add(result.ToString());
                    // The callback closes its own box, so "close" is logged from inside the
                    // callback, after the result.
                    MessageBoxManager.Instance.CloseCurrentMessagebox(true);
                },
            };
            boxes.Open("HintMessageBox", ScreenPanelsContainer.DummyMsgBoxArgs);
            boxes.Open("ExitMessagebox", args);
            var top = boxes.Boxes[boxes.Boxes.Count - 1];
            Assert.Equal("ExitMessagebox", top.Key);
            Assert.Equal("Quit?", top.Value.messageText);
            // Answering the top box logs open, the result and close in that order, and leaves the
            // earlier hint box underneath.
            top.Value.resultCallback(MessageBoxResult.No);
            Assert.Equal(new[] { "open", "No", "close" }, log);
            Assert.Equal(new[] { "HintMessageBox" }, boxes.Boxes.ConvertAll(box => box.Key));
            Engine.Reset();
        }

        [Fact]
        public void StateMachineEntersTheFirstStateAndChangesByExitThenEnter()
        {
            Engine.Reset();
            var log = new List<string>();
            var hsm = new HierarchicalStateMachine(true, new GameObject("Owner"));
            // Init enters Idle, the named start state, without updating it. Each Update then calls
            // OnUpdate on the current state only.
            hsm.Init(new List<IState> { new Idle(log, hsm), new Busy(log, hsm) }, "Idle");
            Assert.Equal("Idle", hsm.CurrentStateName);
            hsm.Update();
            // ChangeState exits the current state before it enters the new one.
            hsm.ChangeState("Busy", true);
            Assert.Equal("Busy", hsm.CurrentStateName);
            hsm.Update();
            Assert.Equal(new[] { "enter Idle", "update Idle", "exit Idle", "enter Busy", "update Busy" }, log);
            Engine.Reset();
        }
    }
}
