/*
 * A stack of screens with one shared instance, where only the top screen is ticked and drawn.
 * Push, Pop and SetScreen call OnExitScreen on the leaving screen with the incoming one. They then
 * call OnEnterScreen on the incoming screen with the leaving one. These methods hide Stack's own,
 * so calls through a Stack<UIScreen> reference skip the notifications.
 */
using System.Collections.Generic;

namespace LanraZo.UI
{
    public class UIScreenStack : Stack<UIScreen>
    {
        public static UIScreenStack Singleton = new UIScreenStack();

        public void Push(UIScreen item)
        {
            UIScreen oldScreen = null;


            if (Count > 0)
            {
                oldScreen = Peek();
                oldScreen.OnExitScreen(item);
            }

            // Pushing before OnEnterScreen makes Peek return the new screen during its enter call.
            base.Push(item);

            item.OnEnterScreen(oldScreen);
        }

        public UIScreen Pop()
        {
            if (Count > 0)
            {                
                UIScreen exitingScreen = base.Pop();
                UIScreen newScreen = null;
                if (Count > 0)
                {
                    newScreen = Peek();
                }

                // The screen below, if any, is re-entered after the popped one exits.
                exitingScreen.OnExitScreen(newScreen);

                if (newScreen != null)
                {
                    newScreen.OnEnterScreen(exitingScreen);
                }
            }

            // Returns null in every case; the removed screen is not handed back.
            return null;
        }

        public void SetScreen(UIScreen item)
        {
            if (Count == 0)
            {
                // On an empty stack this is a plain push, and the new screen enters with null.
                Push(item);
                return;
            }

            UIScreen exitingScreen = base.Pop();
            UIScreen newScreen = item;

            exitingScreen.OnExitScreen(newScreen);

            // A null item just removes the top screen. Otherwise the new screen is pushed after
            // its OnEnterScreen, so Peek during that call sees the screen below.
            if (newScreen != null)
            {
                newScreen.OnEnterScreen(exitingScreen);
                base.Push(item);
            } 
        }

        public void Tick(float elapsedTime)
        {
            if (Count > 0)
            {
                Peek().Tick(elapsedTime);
            }
        }

        public void Draw(float elapseTime, UIDrawContext context)
        {
            if (Count > 0)
            {
                Peek().Draw(elapseTime, context);
            }
        }
    }
}
