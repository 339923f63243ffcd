/*
 * Drives RibbonActionFactory with Probe actions that record every call made to them. Clicks,
 * labels and enabled states are routed to the action whose ID matches the control's Id, while item
 * send is handed to every registered action and may be cancelled by any of them.
 */
using System.Collections.Generic;
using evdeza.company.outlook.addin;
using evdeza.company.outlook.addin.RibbonActions;
using OutlookStub;
using Xunit;

namespace Security.Tests
{
    public class RibbonActionFactoryTests
    {
        /// <summary>
        /// Labels itself with its ID, logs each click and send, and asks to cancel a send only when
        /// its ID is "cancels".
        /// </summary>
        private class Probe : BaseRibbonAction
        {
            public readonly List<string> Calls = new List<string>();

            public Probe(string id) : base(id) { }

            public override void OnAction(IRibbonControl control) { Calls.Add("click"); }
            public override string GetLabel(IRibbonControl control) { return "label " + ID; }
            public override bool Enabled(IRibbonControl control) { return true; }

            public override void OnItemSend(object Item, bool forceDefaultEncrypt, ref bool Cancel)
            {
                Calls.Add("send " + forceDefaultEncrypt);
                // The OR keeps a cancel already set by an earlier action from being undone.
                Cancel |= ID == "cancels";
            }
        }

        [Fact]
        public void ControlsReachTheActionWithTheirId()
        {
            var factory = new RibbonActionFactory();
            var first = new Probe("first");
            var second = new Probe("second");
            factory.RegisterAction(first);
            factory.RegisterAction(second);
            // Registering a second action with an ID already in use must not throw.
            factory.RegisterAction(new Probe("first"));

            factory.OnAction(new RibbonControl { Id = "second" });

            Assert.Equal("label first", factory.GetLabel(new RibbonControl { Id = "first" }));
            Assert.Equal(new[] { "click" }, second.Calls);
            Assert.Empty(first.Calls);
            // An Id with no action gives a null label and a disabled control.
            Assert.Null(factory.GetLabel(new RibbonControl { Id = "unknown" }));
            Assert.False(factory.Enabled(new RibbonControl { Id = "unknown" }));
        }

        [Fact]
        public void ItemSendReachesEveryActionWithItsFlag()
        {
            var factory = new RibbonActionFactory();
            var first = new Probe("cancels");
            var second = new Probe("second");
            factory.RegisterAction(first);
            factory.RegisterAction(second);
            bool cancel = false;

            // Every action gets the send even after the first one has set cancel, and each
            // receives the flag exactly as passed.
            factory.OnItemSend(new object(), true, ref cancel);

            Assert.True(cancel);
            Assert.Equal(new[] { "send True" }, first.Calls);
            Assert.Equal(new[] { "send True" }, second.Calls);
        }
    }
}
