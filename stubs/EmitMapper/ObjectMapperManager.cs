// Stand-in for the EmitMapper package (not served here): the members 023 calls. A mapper copies
// every public field and readable property of the source type onto the destination member of the
// same name and a compatible type (setters of any visibility), by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace EmitMapper
{
    public class ObjectMapperManager
    {
        /// <summary>
        /// Returns a new reflection mapper on every call, where EmitMapper's manager emits a mapper
        /// once per type pair and keeps it for later calls.
        /// </summary>
        public IMapper<TFrom, TTo> GetMapper<TFrom, TTo>()
        {
            return new ObjectsMapper<TFrom, TTo>();
        }
    }

    public interface IMapper<TFrom, TTo>
    {
        TTo Map(TFrom from, TTo to);
    }

    public class ObjectsMapper<TFrom, TTo> : IMapper<TFrom, TTo>
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public TTo Map(TFrom from, TTo to)
        {
            if (from == null || to == null)
                return to;
            var sourceProperties = typeof(TFrom).GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Concat(typeof(TFrom).GetInterfaces().SelectMany(i => i.GetProperties()));
            foreach (var source in sourceProperties.Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var target = FindProperty(to.GetType(), source.Name);
                if (target != null && target.CanWrite && target.PropertyType.IsAssignableFrom(source.PropertyType))
                    target.SetValue(to, source.GetValue(from, null), null);
            }
            foreach (var source in typeof(TFrom).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var target = to.GetType().GetField(source.Name, Instance);
                if (target != null && target.FieldType.IsAssignableFrom(source.FieldType))
                    target.SetValue(to, source.GetValue(from));
            }
            return to;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite)
                    return property;
            }
            return null;
        }
    }
}
