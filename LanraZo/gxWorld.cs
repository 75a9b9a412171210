using System.Collections.Generic;

namespace LanraZo
{
	//- gxWorld is an actor container. Each instance of gxWorld is populated with actors. 
	//- gxWorld is responsible for managing the actor's lifetime.
	//- Actors can be added or removed to the world by directly calling the AddToWorld and RemoveFromWorld functions or
	//- concatenating them at the end of each world tick. When processing a tick, we mark the gxWorld as Locked.
	//- Actors can be added or removed to the world instantaneously. However, we do not add or remove actors while
	//- the world is being processed because that would create an invalid iterator. We should wait for all the actors to 
	//- be processed before we can modify the actor list. For this reason, we offer the AddToWorld and RemoveFromWorld
	//- to manage actors in both thread-safe and non thread-safe manners if necessary.
	public class gxWorld : gxObject
	{
		public gxActorList ActorList			= new gxActorList();

		//- Deferred execution data. 
		//- Basically a deferred execution is a thread-based concept. Since, we are using an update loop
		//- in the game engine, all commands called per tick are queued up. This means we are executing "immediately".
		//- However, this can be considered a "deferred" execution because after each command in a queue is processed
		//- we will be wiping out all the memory and returning back to main thread and update loop. In short, we're not deferred
		//- because we process all commands in the frame. And we're not staggering the commands in a queue because their actors also live
		//- in the frame...
		//- We need to do this so we can add/remove actor while the Tick function is being processed.
		//- Forexample, when an actor is removed in the middle of the iteration, it would cause the main thread
		//- to crash. That is why to be safe we mark the world as being Locked. It will process all the actors in the world
		//- without being able to add/remove to the actor list. After the world is finished being processed the AddActorList and
		//- RemoveActorList are processed.
		public bool Locked						= false;
		public gxActorList AddActorList			= new gxActorList();
		public gxActorList RemoveActorList		= new gxActorList();

		public gxScene Scene					= new gxScene();

		//- Transition function to run the world
		public bool Running						= false;

		public gxWorld()
		{
		}

		public virtual void Start()
		{
			Running = true;
		}
		public virtual void End()
		{
			Running = false;
		}

		/// <summary>
		/// Pending add and remove lists are left untouched and keep their actors until the next
		/// Tick.
		/// </summary>
		public virtual void Clear()
		{
			//- Call destroy on all the actors in the world
			while (ActorList.Count > 0)
			{
				// Taking the actor out before Destroy keeps it from being visited again if Destroy
				// alters ActorList; the loop runs until the list is empty.
				gxActor actor = ActorList[0];
				ActorList.RemoveAt(0);

				if (!actor.IsDestroyed)
					actor.Destroy();
			}
			ActorList.Clear();
		}

		/// <summary>
		/// While Locked the actor is only queued, and its World stays unset until the next Tick's
		/// add pass.
		/// </summary>
		public virtual void AddToWorld(gxActor actor)
		{
			if (Locked)
			{
				//- If we're locked, defer the add
				AddActorList.Add(actor);
			}
			else
			{
				//- Add actor to list, mark world for actor
				ActorList.Add(actor);
				actor.World = this;
			}
		}
		public virtual void RemoveFromWorld(gxActor actor)
		{
			if (Locked)
			{
				//- If we're locked, defer the removal
				RemoveActorList.Add(actor);
			}
			else
			{
				ActorList.Remove(actor);
				actor.World = null;
			}
		}

		/// <summary>
		/// Order: queued adds join first and tick this same frame. Removals queued during the tick
		/// apply at the end, so a removed actor still finishes this frame's tick.
		/// </summary>
		public virtual void Tick(float time)
		{
			//- Add all actors pending
			foreach (gxActor actor in AddActorList)
			{
				// Locked is false here, so this adds directly instead of re-queuing.
				AddToWorld(actor);
			}
			AddActorList.Clear();

			//- Tick all actors, we're locked. (indicate no adding or removing)
			Locked = true;
			//- For each actor in the actor list.
			foreach (gxActor a in ActorList)
			{
				// An actor adding or removing actors from its Tick goes to the pending lists.
				// Changing ActorList here would invalidate the enumerator.
				a.Tick(time);
			}
			// Unlocked before the removal pass so RemoveFromWorld acts immediately.
			Locked = false;

			//- Remove all actors pending
			foreach (gxActor actor in RemoveActorList)
			{
				RemoveFromWorld(actor);
			}
			RemoveActorList.Clear();
		}

	}
}
