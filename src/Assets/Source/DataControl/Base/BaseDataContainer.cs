/*
 * Base ScriptableObject for data assets, with empty virtual hooks for initializing, editor
 * updates, saving, loading and creating data, which subclasses such as DataContainer override.
 */
using UnityEngine;

namespace Assets.Source.DataControl.Base
{
    public class BaseDataContainer : ScriptableObject
    {
        public virtual void initializeContainer()
        {
        }

        public virtual void updateEditor()
        {
        }

        public virtual void saveContainer()
        {
        }

        public virtual void loadContainer()
        {
        }

        public virtual void createContainerData()
        {
        }
    }
}
