using System;

namespace CyneVik.Utils
{
    /// <summary>
    /// Имя префаба в Resources, из которого создается SingletonPrefab
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrefabAttribute : Attribute
    {
        public readonly string Name;

        public PrefabAttribute(string name)
        {
            Name = name;
        }
    }
}
