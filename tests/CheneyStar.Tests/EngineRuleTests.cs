/*
 * Unit tests for engine pieces that run without the game fixture: token file parsing with
 * reflection-based property reads, the static event system and the per-object event class, the
 * colour stack and how a UI group's colour reaches its children, trash actor destruction,
 * transform decomposition and composition, and state machine changes. Each test builds its own
 * objects and checks them right away. The event tests use event names found only here, because
 * gxEventSystem is static and its registrations are shared by every test in the run.
 */
using System.Collections.Generic;
using System.IO;
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Xunit;

namespace CheneyStar.Tests
{
    public class EngineRuleTests
    {
        /// <summary>
        /// Target for TryReadProperty; Fixed has only a getter that returns 1, so the file's value
        /// 5 cannot be stored in it.
        /// </summary>
        public class Settings
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public Vector3 Offset { get; set; }
            public bool On { get; set; }
            public float Fixed { get { return 1; } }
        }

        [Fact]
        public void TokenFileSplitsOnBlanksKeepsQuotedTextAndDropsComments()
        {
            // Load takes a path, so the lines go to a temporary file, which is deleted once its
            // tokens are in TokenList.
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "[A] { Name \"two words; kept\" ; a comment", "Count 7 Offset 1 2.5 -3", "On yes Fixed 5 Empty \"\" }" });
            gxTokenFile tokens = new gxTokenFile();
            tokens.Load(file);
            File.Delete(file);

            // A quoted string stays one token, even with its semicolon, an unquoted semicolon
            // drops the rest of its line, empty quotes give an empty token, and "-3" stays one
            // token.
            Assert.Equal(new List<string> { "[A]", "{", "Name", "two words; kept", "Count", "7", "Offset", "1", "2.5", "-3", "On", "yes", "Fixed", "5", "Empty", "", "}" }, tokens.TokenList);

            Settings s = new Settings();
            object o = s;
            // The two calls move past "[A]" and "{" so that the first TryReadProperty starts at
            // Name.
            tokens.NextToken();
            tokens.NextToken();
            // Each successful read takes a property name and as many value tokens as the
            // property's type needs, so Offset uses three.
            Assert.True(tokens.TryReadProperty(ref o));
            Assert.True(tokens.TryReadProperty(ref o));
            Assert.True(tokens.TryReadProperty(ref o));
            Assert.True(tokens.TryReadProperty(ref o));
            Assert.Equal("two words; kept", s.Name);
            Assert.Equal(7, s.Count);
            Assert.Equal(new Vector3(1, 2.5f, -3), s.Offset);
            Assert.True(s.On);
            // A read-only property is not set and the cursor stays on its name.
            Assert.False(tokens.TryReadProperty(ref o));
            Assert.Equal("Fixed", tokens.CurrentToken);
        }

        [Fact]
        public void MissingTokenFileGivesNoTokens()
        {
            gxTokenFile tokens = new gxTokenFile();
            // The folder does not exist; Load must leave an empty token list rather than throw.
            tokens.Load("Content\\NoSuchFolder\\nothing.txt");
            Assert.Empty(tokens.TokenList);
        }

        [Fact]
        public void EventsReachHandlersInRegistrationOrderUntilUnregistered()
        {
            List<string> calls = new List<string>();
            gxEventHandler first = e => calls.Add("first " + e.EventName);
            gxEventHandler second = e => calls.Add("second " + e.EventName);
            // The second handler is registered after the first under the same name.
            gxEventSystem.RegisterEvent("EngineRuleTestEvent", first);
            gxEventSystem.RegisterEvent("EngineRuleTestEvent", second);
            gxEventSystem.Event(new gxEvent("EngineRuleTestEvent"));
            gxEventSystem.UnregisterEvent("EngineRuleTestEvent", first);
            gxEventSystem.Event(new gxEvent("EngineRuleTestEvent"));
            gxEventSystem.UnregisterEvent("EngineRuleTestEvent", second);
            gxEventSystem.Event(new gxEvent("EngineRuleTestEvent"));

            // The first event reaches both handlers in registration order, the second reaches only
            // the one still registered, and the third reaches none; unregistering a name that
            // never had a handler throws.
            Assert.Equal(new List<string> { "first EngineRuleTestEvent", "second EngineRuleTestEvent", "second EngineRuleTestEvent" }, calls);
            Assert.Throws<KeyNotFoundException>(() => gxEventSystem.UnregisterEvent("EngineRuleTestNeverRegistered", first));
        }

        [Fact]
        public void ColorStackModulatesPushesAndRestoresOnPop()
        {
            // A new stack starts at white, and each push multiplies into the current colour:
            // (255,128,0,255) times (255,255,255,128) gives (255,128,0,128).
            gxColorStack stack = new gxColorStack();
            Assert.Equal(Color.White, stack.Current);
            stack.Push(new Color(255, 128, 0, 255));
            stack.Push(new Color(255, 255, 255, 128));
            Assert.Equal(new Color(255, 128, 0, 128), stack.Current);
            stack.Pop();
            Assert.Equal(new Color(255, 128, 0, 255), stack.Current);
            // The third Pop has nothing pushed left to remove, and the current colour stays white.
            stack.Pop();
            stack.Pop();
            Assert.Equal(Color.White, stack.Current);
        }

        /// <summary>
        /// Records the colour on top of the shared draw stack at the moment it is drawn.
        /// </summary>
        class ColorProbe : UIComponent
        {
            public Color Seen;
            public override void OnDraw(float elapsedTime, UIDrawContext context) { Seen = DrawColor.Current; }
        }

        [Fact]
        public void FadingGroupDrawsWithItsOwnColourAndLeavesItsParentsToTheSiblingsAfterIt()
        {
            // The tree is parent (red), then group (white fading to black) holding inGroup, then
            // sibling after the group.
            UIComponent parent = new UIComponent { Color = new Color(255, 0, 0, 255) };
            UIGroup group = new UIGroup { Color = Color.White, DestColor = Color.Black };
            ColorProbe inGroup = new ColorProbe(), sibling = new ColorProbe();
            group.Attach(inGroup);
            parent.Attach(group);
            parent.Attach(sibling);
            parent.Draw(0.5f, null);

            // The child inside the group sees the parent's colour times the group's colour, the
            // sibling sees the parent's alone, and the stack is back at white after the draw.
            Assert.Equal(gxColor.Multiply(parent.Color, group.Color), inGroup.Seen);
            Assert.Equal(parent.Color, sibling.Seen);
            Assert.Equal(Color.White, UIComponent.DrawColor.Current);
        }

        [Fact]
        public void EventClassUnregistersOnlyTheHandlersItRegistered()
        {
            int calls = 0;
            // Two separate instances: other has registered nothing, so clearing it must not remove
            // the handler that mine registered.
            gxEventClass mine = new gxEventClass(), other = new gxEventClass();
            mine.RegisterEvent("EngineRuleTestClassEvent", e => calls++);
            other.UnregisterAllEvents();
            gxEventSystem.Event(new gxEvent("EngineRuleTestClassEvent"));
            mine.UnregisterAllEvents();
            gxEventSystem.Event(new gxEvent("EngineRuleTestClassEvent"));

            // Only the first event is counted; the second comes after mine cleared its own
            // handlers.
            Assert.Equal(1, calls);
        }

        [Fact]
        public void TrashActorInNoWorldIsDestroyedWithItsLastComponent()
        {
            // The actor belongs to no world and has one component when Destroy is called.
            gxTrashActor actor = new gxTrashActor();
            actor.AttachComponent(new gxActorComponent(actor));
            actor.Destroy();

            Assert.True(actor.IsDestroyed);
            Assert.Empty(actor.Components);
        }

        [Fact]
        public void TransformKeepsItselfForAMatrixItCannotDecomposeAndComposesRotationsAsItComposesPoints()
        {
            // A zero X scale makes the matrix impossible to decompose, so the assignment is
            // ignored and the position, unit scale and plain translation matrix stay.
            gxTransform transform = new gxTransform { Position = new Vector3(1, 2, 3) };
            transform.Matrix = Matrix.CreateScale(0, 1, 1) * Matrix.CreateTranslation(7, 8, 9);
            Assert.Equal(new Vector3(1, 2, 3), transform.Position);
            Assert.Equal(Vector3.One, transform.Scale);
            Assert.Equal(Matrix.CreateTranslation(1, 2, 3), transform.Matrix);

            // The combined transform sends a point where the two, applied one after the other, do.
            gxTransform outer = new gxTransform { Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.PiOver2), Position = new Vector3(0, 0, 5) };
            gxTransform inner = new gxTransform { Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathHelper.PiOver2), Position = new Vector3(2, 0, 0) };
            Vector3 point = new Vector3(1, 2, 3);
            // The expected point applies inner first and then outer; pre starts as outer and
            // pre-transforms by inner, post starts as inner and post-transforms by outer, and each
            // must land within 0.001.
            Vector3 expected = outer.TransformPoint(inner.TransformPoint(point));
            gxTransform pre = new gxTransform { Rotation = outer.Rotation, Position = outer.Position }.PreTransform(inner);
            gxTransform post = new gxTransform { Rotation = inner.Rotation, Position = inner.Position }.PostTransform(outer);
            Assert.True(Vector3.Distance(expected, pre.TransformPoint(point)) < 0.001f);
            Assert.True(Vector3.Distance(expected, post.TransformPoint(point)) < 0.001f);
        }

        /// <summary>
        /// Logs each call; Tick returns Next, which the machine treats as the requested next state.
        /// </summary>
        class Step : gxFSMState
        {
            public List<string> Log;
            public string Name;
            public gxFSMState Next;
            public override void Start(gxFSMState prevState) { Log.Add("start " + Name); }
            public override void Stop(gxFSMState nextState) { Log.Add("stop " + Name); }
            public override gxFSMState Tick(float elapsedTime) { Log.Add("tick " + Name); return Next; }
        }

        /// <summary>
        /// A separate type, so the machine's same-type check can be exercised with two distinct
        /// instances.
        /// </summary>
        class OtherStep : Step
        {
        }

        [Fact]
        public void FsmChangesStateOnTheTickAfterARequestAndIgnoresTheSameType()
        {
            List<string> log = new List<string>();
            Step b = new OtherStep { Log = log, Name = "b" };
            Step a = new Step { Log = log, Name = "a", Next = b };
            // First Tick: start a, tick a, which returns b. Second: stop a, start b, tick b.
            // Third: c shares b's type and is refused, so only tick b is logged.
            gxFSM<gxFSMState> fsm = new gxFSM<gxFSMState>(a);
            fsm.Tick(0);
            fsm.Tick(0);
            // A second state of the running state's type is refused.
            fsm.NextState = new OtherStep { Log = log, Name = "c" };
            fsm.Tick(0);

            Assert.Equal(new List<string> { "start a", "tick a", "stop a", "start b", "tick b", "tick b" }, log);
            Assert.Same(b, fsm.State);
        }
    }
}
