/*
 * Builds a tree of UI components that tick and draw recursively. Each UIComponent owns a Children
 * list and a Parent link. Tick runs a node's own update before its children's. Draw pushes the
 * node's Color onto the static DrawColor stack, draws the node and then its children, and pops the
 * color, so all components share one color stack during a draw pass. UIText adds SpriteFont text
 * with alignment, an optional drop shadow and a gradual color fade, and UIOverlay is a component
 * tied to a UIScreen that it can leave.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
	public class UIComponent : gxNamedComponent
	{
		public Rectangle Rectangle = new Rectangle();
		public gxEventClass Events = new gxEventClass();
		public static gxColorStack DrawColor = new gxColorStack();
		public UIComponent Parent = null;
		public bool Visible = true;
		public bool Enabled = true;
		public Color Color = Color.White;
		public UIComponentList Children = new UIComponentList();
		public static Rectangle ScreenResolution = new Rectangle(0, 0, 0, 0);
		public static Rectangle ScreenSafeArea = new Rectangle(0, 0, 0, 0);
		public static Point ScreenCenter;
		
		public UIComponent()
		{
		}
		public UIComponent(Rectangle rc) {
			Rectangle = rc;
		}
		~UIComponent()
		{
		}

		/// <summary>
		/// Attach first removes the component from any previous parent, so when components are
		/// added through Attach each one sits in one Children list at a time.
		/// </summary>
		public virtual void Attach(UIComponent comp) {
			if (comp.Parent != null)
				comp.Parent.Detach(comp);
			Children.Add(comp);
			comp.Parent = this;
			comp.OnAttached();
		}
		public virtual void Detach(UIComponent comp) {
			// Parent is cleared and OnDetached fired only when this component is the parent, but
			// the component is removed from Children either way.
			if (comp.Parent != null && comp.Parent == this) { 
				comp.Parent = null;
				comp.OnDetached();
			}
			Children.Remove(comp);
		}
		public override void OnDetached()  {
			// Detaching a component cascades through its whole subtree. The loop runs backwards
			// because each Detach removes an entry from Children.
			var count = Children.Count;
			for (var i = count-1; i >= 0; i--) {
				Detach(Children[i]); 
			}
		}

		public void HideChildren() {
			foreach (var comp in Children) {
				comp.Visible = false;
			}
		}

		public void ShowChildren() {
			foreach (var comp in Children) {
				comp.Visible = true;
			}
		}

		public override void Tick(float elapsedTime) {
			// A disabled component skips its own update and its entire subtree; Lock and Unlock
			// bracket the update and the child ticks.
			if (Enabled) {
				Children.Lock();
				OnUpdate(elapsedTime);

				foreach (var comp in Children) {
					comp.Tick(elapsedTime);
				}

				base.Tick(elapsedTime);
				Children.Unlock();
			}
		}

		public virtual void OnBeginDraw(UIDrawContext context) {
			DrawColor.Push(Color);
		}

		public virtual void OnEndDraw(UIDrawContext context) {
			DrawColor.Pop();
		}

		public virtual void OnUpdate(float elapsedTime) {}
		public virtual void OnDraw(float elapsedTime, UIDrawContext context) {}

		/// <summary>
		/// The OnBeginDraw push and the OnEndDraw pop must stay paired around OnDraw and the
		/// children, or the shared stack drifts for every later component. A hidden component skips
		/// all of it, children included.
		/// </summary>
		public virtual void Draw(float elapsedTime, UIDrawContext context) {
			if (Visible) {
				OnBeginDraw(context);
				OnDraw(elapsedTime, context);
				foreach (var comp in Children) {
					comp.Draw(elapsedTime, context);
				}
				OnEndDraw(context);
			}
		}
	}

	public class UIText : UIComponent
	{
		public enum Alignment
		{
			Left=0,
			Center=1,
			Right=2
		}

		public Vector2 TextSize = new Vector2(0, 0);
		public Rectangle DrawRectangle = new Rectangle();
		public bool DrawShadow = false;
		public Color ShadowColor = Color.Black;
		public Alignment TextAlignment = Alignment.Left;
		protected SpriteFont spriteFont = null;
		private string text = "";
		public float BlendRate = 2.0f;
		protected Color destColor = Color.White;
		protected bool blendColor = false;
		/// <summary>
		/// Setting DestColor starts a fade from Color toward it, which OnDraw advances each frame
		/// until the two match.
		/// </summary>
		public Color DestColor
		{
			set
			{
				blendColor = true;
				destColor = value;
			}
			get
			{
				return destColor;
			}
		}
		
		public SpriteFont SpriteFont { get { return spriteFont; } }

		public UIText()
		{
		}
		public UIText(string t, string font, Rectangle rc) : base(rc)
		{
			SetFontName(font);
			Text = t;
		}
		public UIText(string t, string font, Rectangle rc, UIText.Alignment align)
			: base(rc)
		{
			TextAlignment = align;
			SetFontName(font);
			Text = t;
		}
		public UIText(int t, string font, Rectangle rc) : base(rc)
		{
			SetFontName(font);
			Text = String.Format("{0}", t);
		}
		~UIText()
		{
		}

		public string Text {
			get { return text; }
			set {
				if (spriteFont != null) {
					TextSize = spriteFont.MeasureString(value);
					text = value;
				}
			}
		}

		public void SetFontName(string name)
		{
			spriteFont = gxContentManager.GetSingleton().Load<SpriteFont>(name);
		}

		public override void OnDraw(float elapsedTime, UIDrawContext context)
		{
			// Advances the fade by elapsedTime times BlendRate, then replaces the top of the
			// stack, which is the entry OnBeginDraw pushed, with the new Color so this frame
			// already draws with it.
			if (blendColor == true && DestColor != Color) {
				Color = gxColor.Blend(Color, DestColor, elapsedTime * BlendRate);
				DrawColor.Pop();
				DrawColor.Push(Color);
				if (DestColor == Color) {
					blendColor =false;
				}
			}

			context.SetBlendMode(SpriteBlendMode.AlphaBlend);
			if (spriteFont != null)
			{
				DrawRectangle = Rectangle;
				// Left needs no shift. Right moves X back by the full measured width and Center by
				// half, so with a width of 80 Center starts 40 pixels left of Rectangle.X.
				switch (TextAlignment)
				{
					case Alignment.Right: DrawRectangle.X -= (int)TextSize.X; break;
					case Alignment.Center: DrawRectangle.X -= (int)(TextSize.X * 0.5f); break;
				}
				if (DrawShadow)
				{
					// The shadow is drawn 2 pixels down and right in ShadowColor. The batch is
					// then ended and restarted, and the alpha blend mode is set again before the
					// main text is drawn on top.
					DrawColor.Push(ShadowColor);
					context.SpriteBatch.DrawString(spriteFont, Text, new Vector2(DrawRectangle.X + 2, DrawRectangle.Y + 2), DrawColor.Current);
					context.End();
					context.Begin();
					DrawColor.Pop();
					context.SetBlendMode(SpriteBlendMode.AlphaBlend);
				}
				context.SpriteBatch.DrawString(spriteFont, Text, new Vector2(DrawRectangle.X, DrawRectangle.Y), DrawColor.Current);
			}
			base.OnDraw(elapsedTime, context);
		}
	}

	public class UIComponentList : gxLockableList<UIComponent>
	{
		public UIComponentList()
		{
		}
	}

	public class UIOverlay : UIComponent
	{
		public UIScreen ParentScreen = null;

		public UIOverlay(UIScreen screen) {
			ParentScreen = screen;
		}
		~UIOverlay() { }

		public virtual void OnEnterOverlay() {}
		public virtual void OnExitOverlay() {}
		/// <summary>
		/// Leaving an overlay detaches it from ParentScreen.
		/// </summary>
		public virtual void Exit() {
			ParentScreen.Detach(this);
		}
		
		public override void OnBeginDraw(UIDrawContext context) { base.OnBeginDraw(context); }
		public override void OnEndDraw(UIDrawContext context) { base.OnEndDraw(context); }

	}
}
