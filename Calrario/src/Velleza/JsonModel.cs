/*
 * Converts between model objects and parsed JSON values by reflection. Subclasses fill themselves
 * in Deserialize and may override Serialize, whose default copies public fields and properties
 * into a Dynamic. The static Deserialize<T> builds lists element by element, creates models
 * (through a type registered with MapType when one is set) and converts enums. Any other target
 * gets default(T).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.Concurrent;
using System.Globalization;

namespace Velleza
{
    public class JsonModel
    {
        /// <summary>
        /// Shared by all callers; an entry makes Deserialize&lt;T&gt; for a model type create the
        /// mapped type instead.
        /// </summary>
        private static Dictionary<Type, Type> _TypeMapping = new Dictionary<Type, Type>();

        public static void MapType(Type src, Type dest)
        {
            _TypeMapping[src] = dest;
        }

        /// <summary>
        /// Does nothing by default; subclasses read their values from json here.
        /// </summary>
        public virtual void Deserialize(object json)
        {
        }

        /// <summary>
        /// By default a Dynamic of the public fields and readable properties under their own
        /// names, with models and lists in them serialized too.
        /// </summary>
        public virtual object Serialize()
        {
            var res = new Dynamic();
            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                res[field.Name] = SerializeValue(field.GetValue(this));
            foreach (var prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (prop.CanRead && prop.GetIndexParameters().Length == 0)
                    res[prop.Name] = SerializeValue(prop.GetValue(this));
            return res;
        }

        /// <summary>
        /// Models become their Serialize result and any IList becomes a new List&lt;object&gt; of
        /// converted items; everything else, null included, is returned as it is.
        /// </summary>
        static object SerializeValue(object value)
        {
            if (value is JsonModel) return Serialize(value);
            if (!(value is IList)) return value;
            var list = new List<object>();
            foreach (var item in (IList)value) list.Add(SerializeValue(item));
            return list;
        }

        public static T Deserialize<T>(object json)
        {
            if (json == null) return default(T);

            // The list branch needs T to have a parameterless constructor and a generic argument,
            // as in List<X>, which gives the element type.
            if (json is IList && typeof(IList).IsAssignableFrom(typeof(T)))
            {
                T models = (T)Activator.CreateInstance(typeof(T));
                IList list = models as IList;
                var generic_type = typeof(T).GetGenericArguments()[0];

                foreach (var item in (IList)json)
                {
                    // Model elements are created directly from the element type; MapType is not
                    // consulted here.
                    if (typeof(JsonModel).IsAssignableFrom(generic_type))
                    {
                        var model = Activator.CreateInstance(generic_type);
                        (model as JsonModel).Deserialize(item);
                        list.Add(model);
                    }
                    else if (typeof(IList).IsAssignableFrom(generic_type))
                    {
                        // Selects the generic static Deserialize<T> by its single type parameter,
                        // so the instance Deserialize(object) is not picked, and recurses for
                        // nested lists.
                        list.Add(typeof(JsonModel).GetMethod(nameof(Deserialize), 1, new[] { typeof(object) }).MakeGenericMethod(generic_type).Invoke(null, new[] { item }));
                    }
                    else
                    {
                        // Strings and numbers are kept, numbers converted to the item type.
                        list.Add(generic_type.IsInstanceOfType(item) ? item : Convert.ChangeType(item, generic_type, CultureInfo.InvariantCulture));
                    }

                }

                return models;
            }

            if (typeof(JsonModel).IsAssignableFrom(typeof(T)))
            {
                Type type;
                if (!_TypeMapping.TryGetValue(typeof(T), out type))
                    type = typeof(T);
                // Writes the requested and created type to the console on every model
                // deserialization.
                Console.WriteLine("Generic: " + typeof(T) + " -> " + type);
                var model = (JsonModel)Activator.CreateInstance(type);
                model.Deserialize(json);
                return (T)(object)model;
            }

            // support for enums
            if (typeof(T).IsEnum)
            {
                // json must hold an integral value here, since Enum.ToObject takes the underlying
                // number.
                return (T)Enum.ToObject(typeof(T), json);
            }

            // Plain strings, numbers and other non-model, non-enum targets fall through to
            // default(T).
            return default(T);
        }

        /// <summary>
        /// Returns null for null and for anything that is not a JsonModel.
        /// </summary>
        public static object Serialize(object model)
        {
            if (model == null) return null;
            if (model is JsonModel)
                return ((JsonModel)model).Serialize();
       
            return null;
        }
    }

    public class JsonModelParseException : Exception
    {
        public JsonModelParseException()
        {
        }

        public JsonModelParseException(string message) : base(message)
        {
        }

        public JsonModelParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
