/*
 * Defines a component hierarchy. gxComponent has empty virtual hooks for attach, detach and a
 * per-frame Tick. gxActorComponent binds to an actor and caches the actor's World and that world's
 * Scene: AttachToScene refreshes them and DetachFromScene clears them. gxRenderableComponent owns
 * a scene instance and a list of render instances. Attaching registers the scene instance with its
 * scene, and Submit sends each render instance to a view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace LanraZo
{
    public abstract class gxObject
    {
    }

    public abstract class gxComponent : gxObject
    {
        public virtual void OnAttached()
        {
        }

        public virtual void OnDetached()
        {
        }

        public virtual void Tick(float elapsedTime)
        {
        }

    }


    public class gxActorComponent : gxComponent
    {
        public gxActor Actor    = null;
        public gxWorld World    = null;
        public gxScene Scene    = null;

        /// <summary>
        /// The constructor dereferences the actor at once, so a null actor throws. Scene stays null
        /// when the actor has no world yet.
        /// </summary>
        public gxActorComponent(gxActor a)
        {
            Actor = a;
            World = Actor.World;
            if (Actor.World != null)
            {
                Scene = Actor.World.Scene;
            }
        }


        public override void OnAttached()
        {
        }

        public override void OnDetached()
        {
        }

        public virtual void AttachToScene()
        {
            World = Actor.World;
            if (Actor.World != null)
            {
                Scene = Actor.World.Scene;
            }
        }

        public virtual void DetachFromScene()
        {
            World = null;
            Scene = null;
        }

    }

    public class gxRenderableComponent : gxActorComponent
    {
        public gxSceneInstance SceneInstance        = null;
        public bool Visible                         = true;
        public gxRenderInstanceList RenderInstanceList = new gxRenderInstanceList();

        public gxRenderableComponent(gxActor a) : base(a)
        {
            SceneInstance = new gxSceneInstance(this);
        }

        public override void AttachToScene()
        {
            bool bCanAttach = SceneInstance != null && Actor != null;
            // These checks use the scene instance's own World and Scene, not this component's
            // fields. Those fields are refreshed only by base.AttachToScene, which runs
            // afterwards.
            if (bCanAttach && SceneInstance.World != null && SceneInstance.Scene != null)
            {
                // The actor's current matrix is copied before the instance is added, so it enters
                // the scene in the actor's current position.
                SceneInstance.WorldMatrix = Actor.Transform.Matrix;
                SceneInstance.Scene.AddToScene(SceneInstance);
            }
            base.AttachToScene();
        }

        public override void DetachFromScene()
        {
            if (SceneInstance != null && SceneInstance.World != null && SceneInstance.Scene != null)
            {
                SceneInstance.Scene.RemoveFromScene(SceneInstance);
            }
            // World and Scene are cleared only after the instance has been removed, because
            // removal needs them.
            base.DetachFromScene();
        }

        public virtual void Submit(gxView view)
        {
            // Nothing is drawn when either the component or its actor is hidden.
            if (!Visible || !Actor.IsVisible)
            {
                return;
            }

            // PreDraw runs once per submit, before any render instance is sent.
            Actor.PreDraw(view);
            foreach (gxRenderInstance instance in RenderInstanceList)
            {
                instance.Submit(view);
            }
        }
    }
}
