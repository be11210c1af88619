/*
 * Checks CollisonEventListener through a GameObject whose SendMessage calls the listener's
 * handlers by name. Each test registers callbacks made by Record or RecordMouse. Those callbacks
 * append their label and the arguments they receive to the shared calls list, and the test then
 * sends messages and compares that list. xUnit makes a new instance for each test, so calls starts
 * empty every time. The last test pins down replacement, case sensitivity and how a mouse message
 * picks its slot.
 */
using System.Collections.Generic;
using System.IO;
using LuaFramework;
using UnityEngine;
using Xunit;

namespace LuaFramework.Tests
{
    public class CollisonEventListenerTests
    {
        /// <summary>
        /// The seven mouse message names. MouseMessagesCallTheirOwnCallback registers and sends
        /// each one, which is why it expects seven calls.
        /// </summary>
        static readonly string[] MouseNames = { "OnMouseDown", "OnMouseEnter", "OnMouseDrag", "OnMouseExit", "OnMouseUpAsButton", "OnMouseOver", "OnMouseUp" };

        /// <summary>
        /// Each recorded call is the label given to Record or RecordMouse followed by the
        /// delegate's arguments, so asserts can check which callback ran and what it got.
        /// </summary>
        readonly List<object[]> calls = new List<object[]>();

        CollisonEventListener.ObjectDelegate Record(string name)
        {
            // arg0 is the argument stored at registration and arg1 is the object sent with the
            // message, as the collision assertions show.
            return (arg0, arg1) => calls.Add(new[] { name, arg0, arg1 });
        }

        CollisonEventListener.ObjectDelegate_void RecordMouse(string name)
        {
            return arg0 => calls.Add(new[] { name, arg0 });
        }

        [Fact]
        public void GetAttachesOneListenerPerObject()
        {
            var go = new GameObject();
            // A null object yields null rather than a listener; the same object yields one shared
            // listener, and another object gets its own.
            Assert.Null(CollisonEventListener.Get(null));
            Assert.Same(CollisonEventListener.Get(go), CollisonEventListener.Get(go));
            Assert.NotSame(CollisonEventListener.Get(go), CollisonEventListener.Get(new GameObject()));
        }

        [Theory]
        [InlineData("OnCollisionEnter", "OnCollisionStay", "OnCollisionExit")]
        [InlineData("OnTriggerEnter", "OnTriggerStay", "OnTriggerExit")]
        public void CollisionAndTriggerMessagesCallTheirOwnCallback(params string[] names)
        {
            var go = new GameObject();
            var listener = CollisonEventListener.Get(go);
            // The collision names are sent a Collision and the trigger names a Collider.
            object hit = names[0].StartsWith("OnCollision") ? new Collision() : new Collider();
            go.SendMessage(names[0], hit);
            // A message sent before any callback is registered calls nothing.
            Assert.Empty(calls);
            foreach (var name in names)
            {
                Assert.True(listener.AddEvent1(name, Record(name), name + "Arg"));
            }
            foreach (var name in names)
            {
                go.SendMessage(name, hit);
                // calls[^1] is the newest entry, so each message must have run its own callback
                // and no other; for example OnCollisionStay records OnCollisionStay,
                // OnCollisionStayArg and hit.
                Assert.Equal(new object[] { name, name + "Arg", hit }, calls[^1]);
            }
            Assert.Equal(3, calls.Count);
        }

        [Fact]
        public void MouseMessagesCallTheirOwnCallback()
        {
            var go = new GameObject();
            var listener = CollisonEventListener.Get(go);
            foreach (var name in MouseNames)
            {
                Assert.True(listener.AddEvent_Mouse(name, RecordMouse(name), name + "Arg"));
            }
            foreach (var name in MouseNames)
            {
                go.SendMessage(name);
                Assert.Equal(new object[] { name, name + "Arg" }, calls[^1]);
            }
            Assert.Equal(7, calls.Count);
        }

        [Fact]
        public void ClearingAndDestroyStopCallbacksUntilAddedAgain()
        {
            var go = new GameObject();
            var listener = CollisonEventListener.Get(go);
            listener.AddEvent1("OnCollisionEnter", Record("first"), 1);
            listener.AddEvent_Mouse("OnMouseDown", RecordMouse("mouse"), 2);
            // Clearing drops both the collision slot and the mouse slot, so neither message
            // reaches a callback.
            listener.ClearEventsMap();
            go.SendMessage("OnCollisionEnter", new Collision());
            go.SendMessage("OnMouseDown");
            Assert.Empty(calls);

            // The listener still works after clearing, and a fresh AddEvent1 registers again.
            Assert.True(listener.AddEvent1("OnCollisionEnter", Record("again"), 3));
            go.SendMessage("OnCollisionEnter", new Collision());
            Assert.Equal("again", calls[0][0]);

            // OnDestroy also empties the listener, so the later collision leaves calls at one
            // entry.
            go.SendMessage("OnDestroy");
            go.SendMessage("OnCollisionEnter", new Collision());
            Assert.Single(calls);
        }

        [Fact]
        public void PrintLogsEachRegisteredName()
        {
            var listener = CollisonEventListener.Get(new GameObject());
            // A null argument is accepted.
            listener.AddEvent1("OnTriggerEnter", Record("t"), null);
            listener.AddEvent_Mouse("OnMouseUp", RecordMouse("m"), null);
            var output = new StringWriter();
            var previous = System.Console.Out;
            // Debug.LogFormat, as defined here, writes through Console, so redirecting Console.Out
            // captures Print's output; finally restores it even if Print throws, keeping other
            // tests' output intact.
            System.Console.SetOut(output);
            try
            {
                listener.Print();
            }
            finally
            {
                System.Console.SetOut(previous);
            }
            // One line per registered name in registration order; carriage returns are removed so
            // the check holds with either line ending.
            Assert.Equal("eventName:OnTriggerEnter\neventName:OnMouseUp\n", output.ToString().Replace("\r", ""));
        }

        [Fact]
        public void EntryInvokesAndRemovesItsSlots()
        {
            // The constructor fills the two-argument slot and AddListener with a one-argument
            // delegate fills the mouse slot; Invoke with an object calls the first, Invoke with
            // none calls the second.
            var entry = new CollisonEventListener.CollisonEvent("arg", Record("two"));
            entry.AddListener("arg", RecordMouse("one"));
            var collision = new Collision();
            var collider = new Collider();
            entry.Invoke(collision);
            entry.Invoke(collider);
            entry.Invoke();
            Assert.Equal(new[] { new object[] { "two", "arg", collision }, new object[] { "two", "arg", collider }, new object[] { "one", "arg" } }, calls);

            // A new delegate of the same kind, not the one added, still empties that slot: after
            // it the collision Invoke adds nothing and the plain Invoke adds the fourth entry.
            entry.RemoveListener(Record("two"));
            entry.Invoke(collision);
            entry.Invoke();
            Assert.Equal(4, calls.Count);
            entry.RemoveListener(RecordMouse("one"));
            entry.Invoke();
            entry.AddListener("arg", Record("two"));
            entry.AddListener("arg", RecordMouse("one"));
            // RemoveAllListeners empties both slots, so the two later Invokes leave four entries.
            entry.RemoveAllListeners();
            entry.Invoke(collider);
            entry.Invoke();
            Assert.Equal(4, calls.Count);
        }

        [Fact]
        public void NamesAndSlotsFollowTheRules()
        {
            var go = new GameObject();
            var listener = CollisonEventListener.Get(go);
            var collision = new Collision();

            // Adding again replaces callback and argument.
            Assert.True(listener.AddEvent1("OnCollisionEnter", Record("old"), "oldArg"));
            Assert.True(listener.AddEvent1("OnCollisionEnter", Record("new"), "newArg"));
            go.SendMessage("OnCollisionEnter", collision);
            Assert.Equal(new[] { new object[] { "new", "newArg", collision } }, calls);

            // Names are case-sensitive.
            listener.AddEvent1("oncollisionexit", Record("lower"), null);
            listener.AddEvent_Mouse("onmousedown", RecordMouse("lower"), null);
            go.SendMessage("OnCollisionExit", collision);
            go.SendMessage("OnMouseDown");
            Assert.Single(calls);

            // A mouse message calls only the one-argument slot, which shares the entry's argument.
            listener.AddEvent1("OnMouseUp", Record("collision"), "first");
            // With only the two-argument slot filled, OnMouseUp calls nothing.
            go.SendMessage("OnMouseUp");
            Assert.Single(calls);
            listener.AddEvent_Mouse("OnMouseUp", RecordMouse("mouse"), "second");
            // Adding a two-argument callback keeps the mouse slot but replaces the shared
            // argument, so the mouse callback receives third.
            listener.AddEvent1("OnMouseUp", Record("collision"), "third");
            go.SendMessage("OnMouseUp");
            Assert.Equal(new object[] { "mouse", "third" }, calls[^1]);
        }
    }
}
