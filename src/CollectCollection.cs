using System;
using System.Collections.ObjectModel;


namespace Aoob2
{
    /// <summary>
    /// CollectCollection contains objects, providing
    /// deferred removing, used in conjunction with Collect()
    /// </summary>
    /// <typeparam name="T">Type of CollectCollection</typeparam>

    public sealed class CollectCollection<T> : Collection<T>
    {
        #region Constructors

        /// <summary>
        /// Construct a new CollectCollection
        /// </summary>
        /// <param name="world">The world</param>
        public CollectCollection(World world)
        {
            this.world = world;
            this.garbage = new Collection<T>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The world
        /// </summary>

        public World World
        {
            get { return world; }
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Garbage
        /// </summary>

        public Collection<T> Garbage
        {
            get { return garbage; }
            // Garbage must not be set to null, or Collect throws.
            set { garbage = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Deferred removing of objects from managed list
        /// </summary>
        public void Collect()
        {
            // Collection<T>.Remove ignores items not present; a duplicate entry in garbage removes
            // one more occurrence.
            for (int i = 0; i < garbage.Count; i++)
            {
                // Deferring removal lets items be queued while the collection is being enumerated,
                // where a direct Remove would break the enumeration.
                Remove(garbage[i]);
            }
            // Cleared afterwards so each queued item is removed only once.
            garbage.Clear();
        }

        #endregion

        #region Fields

        // Fields
        World world;
        Collection<T> garbage;

        #endregion
    }
}
