/*
 * UIViewport clears its device viewport to its colour before drawing. UIScreen builds on it and
 * tracks attached overlays in a separate list. While any overlay is attached, Tick and Draw run
 * the screen's own update and draw plus each overlay, instead of the base child pass. A screen's
 * OnBeginDraw opens the draw context and OnEndDraw closes it. All sprite work for the screen
 * therefore falls inside one Begin/End. OnExitScreen notifies and drops overlays, then detaches
 * every child.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo.UI
{
    public class UIViewport : UIComponent
    {
        /// <summary>
        /// When false, OnBeginDraw leaves the device viewport and its contents untouched.
        /// </summary>
        public bool Clear = true;

        public gxView View;
        
        public UIViewport()
        {
            View = new gxView();
        }

        ~UIViewport()
        {
        }

        public override void OnBeginDraw(UIDrawContext context)
        {
            if (Visible && Clear)
            {                
                GraphicsDevice device = gxGraphicsDeviceManager.GetSingleton().GraphicsDevice;
                device.Viewport = View.Viewport;
                // Clears colour to the component's Color, depth to 1 and stencil to 0.
                device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color, 1, 0);
            }
        }
    }

    public class UIScreen : UIViewport
    {
        UIOverlayList Overlays = new UIOverlayList();

        public UIScreen()
        {
        }

        ~UIScreen()
        {
        }

        public override void Attach(UIComponent comp)
        {
            // An overlay goes into both lists, since base.Attach still runs for it.
            if (comp is UIOverlay)
            {
                Overlays.Add(comp as UIOverlay);
                (comp as UIOverlay).OnEnterOverlay();
            }

            base.Attach(comp);
        }

        public override void Detach(UIComponent comp)
        {
            if (comp is UIOverlay)
            {
                Overlays.Remove(comp as UIOverlay);
                (comp as UIOverlay).OnExitOverlay();
            }

            base.Detach(comp);
        }

        public void DetachChildren()
        {
            // Children is locked around a loop in which each Detach removes from it.
            Children.Lock();
            foreach (UIComponent comp in Children) { Detach(comp); }
            Children.Unlock();
        }
        public bool HasOverlay
        {
            get
            {
                if (Overlays.Count <= 0) { return false; }
                return true;
            }
        }

        public virtual void OnEnterScreen(UIScreen lastScreen)
        {
        }

        public virtual void OnExitScreen(UIScreen nextScreen)
        {
            // Overlays are notified and the list cleared before the children are detached.
            foreach (UIOverlay overlay in Overlays) { overlay.OnExitOverlay(); } 

            Overlays.Clear();
            DetachChildren();
            Children.Clear();            
        }

        public override void OnBeginDraw(UIDrawContext context)
        {
            // The context is opened before the viewport clear and stays open until OnEndDraw.
            context.Begin();
            base.OnBeginDraw(context);
        }

        public override void OnEndDraw(UIDrawContext context)
        {
            context.End();
            base.OnEndDraw(context);
        }

        public override void Tick(float elapsedTime)
        {
            if (HasOverlay)
            {
                // A disabled screen with overlays ticks neither itself nor its overlays.
                if (Enabled)
                {
                    // The overlay list is locked while it is iterated.
                    Overlays.Lock();

                    OnUpdate(elapsedTime);

                    foreach (UIOverlay overlay in Overlays)
                    {
                        overlay.Tick(elapsedTime);
                    }

                    Overlays.Unlock();
                }
            }
            else
            {
                base.Tick(elapsedTime);
            }
        }

        public virtual void Draw(float elapsedTime, UIDrawContext context)
        {            
            if (HasOverlay)
            {
                // With overlays, only the screen's own OnDraw and the overlays draw, between the
                // begin and end calls.
                OnBeginDraw(context);
                OnDraw(elapsedTime, context);

                foreach (UIOverlay overlay in Overlays)
                {
                    overlay.Draw(elapsedTime, context);
                }

                OnEndDraw(context);
            }
            else
            {
                base.Draw(elapsedTime, context);
            }            
        }
    }
}
