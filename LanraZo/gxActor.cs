/*
 * Represents a game object made of a controller, a list of components, a transform and bounds. The
 * actor keeps each component's scene membership in step with whether it is in a world. Setting
 * World detaches the components from the old world and attaches them to the new one. Tick runs the
 * controller and then every component, and after a transform change it reattaches the components
 * so the scene sees the new placement.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LanraZo
{
	public class gxActorList : List<gxActor>
	{
	}

	public class gxActor : gxObject
	{
		public gxController Controller;

		public gxActorComponentList Components = new gxActorComponentList();
		public gxTransform Transform = new gxTransform();
		public gxBoundingBoxSphere Bounds = new gxBoundingBoxSphere();
		public bool IsVisible = true;

		public bool IsDestroyed;
		private gxWorld world;

		public gxActor()
		{
		}

		public gxWorld World 
		{
			get
			{
				return world;
			}
			set
			{
				// Assigning the current world again does nothing, so components are never attached
				// twice by the setter.
				if ( world != value )
				{
					if ( world != null )
						OnRemoveFromWorld( world );

					world = value;

					if ( world != null )
						OnAddToWorld( world );
				}
			}
		}

		public bool InWorld { get { if ( World == null ) return false; return true; } }

		public virtual void Destroy()
		{
			if ( Controller != null )
				Controller.Destroy();

			// Iterates a copy because DetachComponent removes from Components, and changing the
			// live list would break the foreach.
			gxActorComponentList components = new gxActorComponentList();
			components.AddRange( Components );

			foreach ( gxActorComponent compon in components )
			{
				compon.DetachFromScene();
				DetachComponent( compon );
			}

			if ( World != null )
				World.RemoveFromWorld( this );

			IsDestroyed = true;
		}

		public virtual void AttachComponent( gxActorComponent comp )
		{
			if ( comp != null )
			{
				Components.Add( comp );
				comp.OnAttached();

				if ( InWorld )
					comp.AttachToScene();
			}
		}

		public virtual void DetachComponent( gxActorComponent comp )
		{
			if ( comp != null )
			{
				if ( InWorld )
					comp.DetachFromScene();

				comp.OnDetached();
				Components.Remove( comp );
			}
		}

		public virtual void PreDraw( gxView view )
		{
		}

		public virtual void Tick( float time )
		{
			if ( Controller != null )
				Controller.Tick( time );

			foreach ( gxActorComponent compon in Components )
			{
				compon.Tick( time );
			}

			// Each component is detached and reattached so the scene picks up the moved transform;
			// the loop stops once the actor has been destroyed during it.
			if ( Transform.IsTransformDirty && InWorld )
			{
				foreach ( gxActorComponent compon in Components )
				{
					compon.DetachFromScene();
					compon.AttachToScene();

					if ( IsDestroyed )
						break;
				}

				Transform.IsTransformDirty = false;
			}
		}

		public gxComponent FindComponentByType( Type type )
		{
			foreach ( gxActorComponent compon in Components)
			{
				// Matches only the exact runtime type, so an instance of a subclass of type is not
				// returned.
				if ( type == compon.GetType() )
					return compon;
			}

			return null;
		}

		protected virtual void OnAddToWorld( gxWorld world )
		{
			foreach ( gxActorComponent compon in Components )
			{
				compon.AttachToScene();
			}
		}

		protected virtual void OnRemoveFromWorld( gxWorld world )
		{
			foreach ( gxActorComponent compon in Components )
			{
				compon.DetachFromScene();
			}
		}
	}
}
