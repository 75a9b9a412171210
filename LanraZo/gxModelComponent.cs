/*
 * A renderable actor component that loads a model by name, with an optional material name (null
 * when none is given). Init creates the model and one scene instance, installs that instance as
 * the component's SceneInstance, and creates one render instance per renderable in the model.
 * Detaching disposes the model.
 */
using Microsoft.Xna.Framework;

namespace LanraZo
{
    public class gxModelComponent : gxRenderableComponent
    {
        public gxModel Model;
        public gxModelSceneInstance ModelSceneInstance;

        public gxModelComponent(gxActor a, string modelName)
            : base(a)
        {
            Init(a, modelName, null);
        }

        public gxModelComponent(gxActor a, string modelName, string materialName)
            : base(a)
        {
            Init(a, modelName, materialName);
        }               

        public override void OnDetached()
        {
            Model.Dispose();
            base.OnDetached();
        }

        internal void Init(gxActor a, string modelName, string materialName)
        {
            Model = new gxModel(modelName, false, materialName);
            ModelSceneInstance = new gxModelSceneInstance(this);
            SceneInstance = ModelSceneInstance;

            foreach (gxRenderable r in Model.Renderables)
            {
                RenderInstanceList.Add(r.CreateRenderInstance(ModelSceneInstance));
            }
        }
    }
}
