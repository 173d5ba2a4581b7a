// Stand-in for FullSerializer's fsSerializer: uses the direct converters found in the assembly (the
// game's FullSerializer.Speedup ones) and stores strings, bools, numbers, enums (by name), DateTime
// (round-trip text), dictionaries (keys as text), lists and sets itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace FullSerializer {
	public class fsSerializer {
		readonly Dictionary<Type, fsDirectConverter> _converters = new Dictionary<Type, fsDirectConverter>();

		public fsSerializer() {
			foreach (var t in typeof(fsSerializer).Assembly.GetTypes()) {
				if (t.IsAbstract || !typeof(fsDirectConverter).IsAssignableFrom(t)) continue;
				var c = (fsDirectConverter)Activator.CreateInstance(t);
				c.Serializer = this;
				_converters[c.ModelType] = c;
			}
		}

		/// <summary>
		/// storageType is ignored here; FullSerializer compares it with the instance's runtime type
		/// and writes a $type entry when they differ.
		/// </summary>
		public fsResult TrySerialize(Type storageType, object instance, out fsData data) {
			data = fsData.Null;
			if (instance == null) return fsResult.Success;
			var type = instance.GetType();
			if (_converters.TryGetValue(type, out var conv)) return conv.TrySerialize(instance, out data);
			if (instance is string || instance is bool) data = new fsData(instance);
			else if (type.IsEnum) data = new fsData(instance.ToString());
			else if (instance is DateTime dt) data = new fsData(dt.ToString("o", CultureInfo.InvariantCulture));
			else if (instance is float || instance is double) data = new fsData(Convert.ToDouble(instance));
			else if (type.IsPrimitive) data = new fsData(Convert.ToInt64(instance));
			else if (instance is IDictionary dict) {
				var result = fsResult.Success;
				var d = new Dictionary<string, fsData>();
				foreach (DictionaryEntry e in dict) {
					result += TrySerialize(null, e.Value, out var v);
					// Keys are always stored as their ToString text; FullSerializer writes a
					// dictionary whose keys do not serialize to text as a list of key and value
					// pairs.
					d[e.Key.ToString()] = v;
				}
				data = new fsData(d);
				return result;
			} else if (instance is IEnumerable items) {
				var result = fsResult.Success;
				var l = new List<fsData>();
				foreach (var item in items) {
					result += TrySerialize(null, item, out var v);
					l.Add(v);
				}
				data = new fsData(l);
				return result;
			} else return fsResult.Fail("No converter for " + type);
			return fsResult.Success;
		}

		public fsResult TryDeserialize(fsData data, Type storageType, ref object result) {
			if (_converters.TryGetValue(storageType, out var conv)) return conv.TryDeserialize(data, ref result);
			var v = data.Value;
			try {
				if (v == null) {
					result = null;
					return storageType.IsValueType ? fsResult.Fail("No value for " + storageType) : fsResult.Success;
				}
				if (storageType.IsEnum) result = Enum.Parse(storageType, (string)v);
				else if (storageType == typeof(DateTime)) result = DateTime.Parse((string)v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				else if (typeof(IDictionary).IsAssignableFrom(storageType)) {
					var args = storageType.GetGenericArguments();
					var dict = (IDictionary)Activator.CreateInstance(storageType);
					foreach (var e in (Dictionary<string, fsData>)v) {
						object key = null, val = null;
						var r = TryDeserialize(new fsData(e.Key), args[0], ref key) + TryDeserialize(e.Value, args[1], ref val);
						if (r.Failed) return r;
						dict[key] = val;
					}
					result = dict;
				} else if (storageType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(storageType)) {
					var items = Activator.CreateInstance(storageType);
					var add = storageType.GetMethod("Add");
					foreach (var e in (List<fsData>)v) {
						object item = null;
						var r = TryDeserialize(e, storageType.GetGenericArguments()[0], ref item);
						if (r.Failed) return r;
						add.Invoke(items, new[] { item });
					}
					result = items;
				} else result = Convert.ChangeType(v, storageType, CultureInfo.InvariantCulture);
			} catch (Exception ex) {
				return fsResult.Fail(ex.Message);
			}
			return fsResult.Success;
		}
	}
}
