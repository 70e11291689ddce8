// Stand-in for the K/3 Cloud host platform: the dynamic data entities.
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>Ordered properties, read and written by name (case-insensitive) or by position.</summary>
    public class DynamicObject
    {
        private readonly List<object> values = new List<object>();

        public DynamicObjectType DynamicObjectType { get; } = new DynamicObjectType();

        public object this[int index]
        {
            get => values[index];
            set => values[index] = value;
        }

        public object this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index >= 0 ? values[index] : throw new KeyNotFoundException("No property " + name);
            }
            set
            {
                int index = IndexOf(name);
                if (index >= 0)
                {
                    values[index] = value;
                    return;
                }
                DynamicObjectType.Properties.Add(name);
                values.Add(value);
            }
        }

        private int IndexOf(string name) =>
            DynamicObjectType.Properties.FindIndex(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));
    }

    public class DynamicObjectCollection : List<DynamicObject>
    {
    }
}

namespace Kingdee.BOS.Orm.Metadata.DataEntity
{
    public class DynamicObjectType
    {
        public DynamicPropertyCollection Properties { get; } = new DynamicPropertyCollection();
    }

    /// <summary>The property names of a DynamicObject, in order.</summary>
    public class DynamicPropertyCollection : List<string>
    {
    }
}
