using System;
using System.Collections.Generic;
using System.Linq;
using com.nordevo.fw.unity.view.display;
using com.nordevo.fw.unity.collections;
using com.nordevo.fw.unity.tween.easing;
using com.nordevo.fw.unity.collections.pools;

namespace com.nordevo.fw.unity.tween
{
    /// <summary>
    /// Pooled set of property components, plus the start, update and complete commands and the
    /// easing function. Components are keyed by their runtime type, so PositionComponent and
    /// RelativePositionComponent are separate entries and can coexist.
    /// </summary>
    public class TweenParams : PooledObject
    {
        internal ITweenCommand onStart;
        internal ITweenCommand onUpdate;
        internal ITweenCommand onComplete;
        private List<TweenComponent> components;
        private Dictionary<Type, TweenComponent> componentsByType;

        internal EasingFunction ease;

        public TweenParams()
        {}

        /// <summary>
        /// Create increments this, and Destroy decrements it the first time an instance is cleared.
        /// </summary>
        public static int TweenParamCount = 0;

        /// <summary>
        /// Returns the existing component of that type, or builds one by reflection without using a
        /// pool. Returns null when construction or the cast fails, for example on a type with no
        /// parameterless constructor or one that is not a TweenComponent.
        /// </summary>
        private TweenComponent getComponent(Type type)
        {
            if (componentsByType.ContainsKey(type))
            {
                return componentsByType[(type)];
            }

			try
			{
	            TweenComponent item = (TweenComponent) Activator.CreateInstance(type);

                components.Add(item);

                componentsByType[(type)] = item;

                return item;
			}
			catch(Exception)
			{}

            return null;
        }

        internal void initValues(DisplayObject target)
        {
            // Every component reads its start values from the target here, with this instance's
            // easing.
            int i = components.Count;
            while (--i > -1)
            {
                components[i].InitValues(target, ease);
            }
        }

        internal void apply(float percent)
        {
            // Runs in reverse order of addition. When two components drive the same property, the
            // one added first writes last and wins.
            int i = components.Count;
            while (--i > -1)
            {
                components[i].Apply(percent);
            }
        }

        public static TweenParams Create()
        {
            TweenParamCount++;
            // Instances always come from the pool, which runs Setup and gives fresh collections
            // and the default easing.
            return Pools.TweenParams.Create();
        }

        public TweenParams OnStart(ITweenCommand command)
        {
            onStart = command;
            return this;
        }

        public TweenParams OnUpdate(ITweenCommand command)
        {
            onUpdate = command;
            return this;
        }

        public TweenParams OnComplete(ITweenCommand command)
        {
            onComplete = command;
            return this;
        }

        /// <summary>
        /// Sets the relative position of target and then force to go (x,y) coordinates
        /// <example>
        ///     myDisplayObject.position(100,100) // from (0,0) to (100,100)
        ///     myDisplayObject.position(100,100) // from (30,30) to (130,130)
        ///     myDisplayObject.position(100,100) // from (-50, -50) to (50, 50)    
        /// <example> 
        /// </summary>
        /// <param name="x">Position of target in the parent display object along the x axis</param>
        /// <param name="y">Position of target in the parent display object along the y axis</param>
        public TweenParams RelativePosition(float x, float y)
        {
            RelativePositionX(x);
            RelativePositionY(y);
            return this;
        }

        /// <summary>
        /// Sets the position of target along the x-axis and then force to move x position
        /// </summary>
        /// <param name="x">Position of target in the parent display object along the x-axis</param>
        public TweenParams RelativePositionX(float x)
        {
            RelativePositionComponent relativePositionComponent;
            Type key = typeof(RelativePositionComponent);
            // Reuses the existing component, so RelativePositionX and RelativePositionY fill one
            // component. Calling again overwrites that axis only.
            if (componentsByType.ContainsKey(key))
            {
                relativePositionComponent = (RelativePositionComponent) componentsByType[key];
            }
            else
            {
                relativePositionComponent = Pools.TweenComponenent_RelativePositionComponent.Create();
                AddComponent(relativePositionComponent);
            }
            relativePositionComponent.X = x;
            return this;
        }

        /// <summary>
        /// Sets the position of target along the y-axis and then force to move y position
        /// </summary>
        /// <param name="y">Position of target in the parent display object along the y-axis</param>
        public TweenParams RelativePositionY(float y)
        {
            RelativePositionComponent relativePositionComponent;
            Type key = typeof(RelativePositionComponent);
            if (componentsByType.ContainsKey(key))
            {
                relativePositionComponent = (RelativePositionComponent) componentsByType[key];
            }
            else
            {
                relativePositionComponent = Pools.TweenComponenent_RelativePositionComponent.Create();
                AddComponent(relativePositionComponent);
            }
            relativePositionComponent.Y = y;
            return this;
        }

        /// <summary>
        /// Sets the position of target and then moves (x,y) coordinates
        /// <example>
        ///     myDisplayObject.position(100,100) // from (0,0) to (100,100)
        ///     myDisplayObject.position(100,100) // from (30,30) to (100,100)
        ///     myDisplayObject.position(100,100) // from (-50, -50) to (100, 100)
        /// <example> 
        /// </summary>
        /// <param name="x">Position of target in the parent display object along the x axis</param>
        /// <param name="y">Position of target in the parent display object along the y axis</param>
        public TweenParams Position(float x, float y)
        {
            PositionX(x);
            PositionY(y);
            return this;
        }

        /// <summary>
        /// Sets the position of target along the x-axis and then moves x position
        /// </summary>
        /// <param name="x">Position of target in the parent display object along the x-axis</param>
        public TweenParams PositionX(float x)
        {
            PositionComponent positionComponent;
            Type key = typeof(PositionComponent);
            // Setting X and then Y shares one PositionComponent, and an axis never set is not
            // moved.
            if (componentsByType.ContainsKey(key))
            {
                positionComponent = (PositionComponent) componentsByType[key];
            }
            else
            {
                positionComponent = Pools.TweenComponenent_PositionComponent.Create();
                AddComponent(positionComponent);
            }
            positionComponent.X = x;
            return this;
        }

        /// <summary>
        /// Sets the position of target along the y-axis and then moves y position
        /// </summary>
        /// <param name="y">Position of target in the parent display object along the y-axis</param>
        public TweenParams PositionY(float y)
        {
            PositionComponent positionComponent;
            Type key = typeof(PositionComponent);
            if (componentsByType.ContainsKey(key))
            {
                positionComponent = (PositionComponent) componentsByType[key];
            }
            else
            {
                positionComponent = Pools.TweenComponenent_PositionComponent.Create();
                AddComponent(positionComponent);
            }
            positionComponent.Y = y;
            return this;
        }

        public TweenParams Rotation(float rotation)
        {
            RotationComponent rotationComponent;
            Type key = typeof(RotationComponent);
            // A repeated call replaces the end rotation instead of adding a second component.
            if (componentsByType.ContainsKey(key))
            {
                rotationComponent = (RotationComponent) componentsByType[key];
            }
            else
            {
                rotationComponent = Pools.TweenComponenent_RotationComponent.Create();
                AddComponent(rotationComponent);
            }
            rotationComponent.Rotation = rotation;
            return this;
        }

        public TweenParams Scale(float value)
        {
            // The same value goes to both axes, so Scale(2) equals Scale(2, 2).
            ScaleX(value);
            ScaleY(value);
            return this;
        }

        public TweenParams Scale(float x, float y)
        {
            ScaleX(x);
            ScaleY(y);
            return this;
        }

        /// <summary>
        /// Sets the scale of target along the x-axis and then changes scale 
        /// </summary>
        /// <param name="x">Scale of target in the parent display object along the x-axis</param>
        public TweenParams ScaleX(float x)
        {
            ScaleComponent scaleComponent;
            Type key = typeof(ScaleComponent);
            // Reuses the existing ScaleComponent, so ScaleX and ScaleY together make one entry.
            if (componentsByType.ContainsKey(key))
            {
                scaleComponent = (ScaleComponent) componentsByType[key];
            }
            else
            {
                scaleComponent = Pools.TweenComponenent_ScaleComponent.Create();
                AddComponent(scaleComponent);
            }
            scaleComponent.X = x;
            return this;
        }

        /// <summary>
        /// Sets the scale of target along the y-axis and then changes scale 
        /// </summary>
        /// <param name="y">Scale of target in the parent display object along the y-axis</param>
        public TweenParams ScaleY(float y)
        {
            ScaleComponent scaleComponent;
            Type key = typeof(ScaleComponent);
            if (componentsByType.ContainsKey(key))
            {
                scaleComponent = (ScaleComponent) componentsByType[key];
            }
            else
            {
                scaleComponent = Pool<ScaleComponent>.GetInstance().Create();
                AddComponent(scaleComponent);
            }
            scaleComponent.Y = y;
            return this;
        }

        /// <summary>
        /// Sets the alpha value of target and then animate it
        /// </summary>
        /// <param name="alpha">Value between 0.0 (transparent) and 1.0 (opaque)</param>
        public TweenParams Alpha(float alpha)
        {
            AlphaComponent alphaComponent;
            Type key = typeof(AlphaComponent);
            // A repeated call replaces the end alpha.
            if (componentsByType.ContainsKey(key))
            {
                alphaComponent = (AlphaComponent) componentsByType[key];
            }
            else
            {
                alphaComponent = Pools.TweenComponenent_AlphaComponent.Create();
                AddComponent(alphaComponent);
            }
            alphaComponent.Alpha = alpha;
            return this;
        }

        /// <summary>
        /// Sets the easing function, can be one of the built-in functions,
        /// a glitch or a custom created method.
        /// </summary>
        /// <param name="ease">A function defined in com.nordevo.fw.unity.tween</param>
        public TweenParams Easing(EasingFunction ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// A second component of the same type replaces the dictionary entry but stays in the list.
        /// Both are then applied and destroyed.
        /// </summary>
        public void AddComponent(TweenComponent component)
        {
            components.Add(component);
            componentsByType[(component.GetType())] = component;
        }

        public TweenParams Clone()
        {
            return Clone(new UnityEngine.Vector2(1, 1));
        }

        public TweenParams Clone(UnityEngine.Vector2 percent)
        {
            // Components are cloned with percent into pooled instances. Commands and easing are
            // shared by reference, so one command object may run for several tweens.
            TweenParams clone = Pools.TweenParams.Create();
            int i, count = components.Count;
            for (i = 0; i < count; i++)
            {
                clone.AddComponent(components[i].Clone(percent));
            }
            if (onStart != null)
            {
                clone.onStart = onStart;
            }
            if (onUpdate != null)
            {
                clone.onUpdate = onUpdate;
            }
            if (onComplete != null)
            {
                clone.onComplete = onComplete;
            }
            clone.ease = ease;

            return clone;
        }

        /// <summary>
        /// Fresh collections each time because Destroy nulls them. Easing defaults to
        /// Quadratic.EaseOut unless Easing is called.
        /// </summary>
        public override void Setup(params object[] objects)
        {
            components = new List<TweenComponent>();
            componentsByType = new Dictionary<Type, TweenComponent>();
            ease = Quadratic.EaseOut;
        }

        public override void Destroy()
        {
            // Returns early once cleared is set, so the counter and components are not handled
            // twice.
            if (cleared)
            {
                return;
            }
            TweenParamCount--;

            int i = components.Count;
            while (--i > -1)
            {
                // Each component resets itself and returns to its own pool if it was pooled.
                components[i].Destroy();
            }
            components = null;
            componentsByType = null;

            onStart = null;
            onUpdate = null;
            onComplete = null;

            ease = null;
            base.Destroy();
            if (pooled)
            {
                Pools.TweenParams.Release(this);
            }
        }

        public int CompCount
		{
			get{
				// Returns 0 after Destroy, because the list is then null.
				if(components != null)
				{
					return components.Count;
				}
				else
				{
					return 0;
				}
			}			
		}
    }
}
