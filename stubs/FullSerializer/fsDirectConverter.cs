// Stand-in for FullSerializer's direct converters: a hand-written converter for one model type (the
// game's FullSerializer.Speedup ones), storing the model as a dictionary of members, each member
// handed back to the serializer.
using System;
using System.Collections.Generic;

namespace FullSerializer {
	public abstract class fsDirectConverter {
		public fsSerializer Serializer;
		public abstract Type ModelType { get; }
		public abstract fsResult TrySerialize(object instance, out fsData serialized);
		public abstract fsResult TryDeserialize(fsData data, ref object instance);

		public virtual object CreateInstance(fsData data, Type storageType) {
			return Activator.CreateInstance(storageType);
		}
	}

	public abstract class fsDirectConverter<TModel> : fsDirectConverter {
		public override Type ModelType => typeof(TModel);

		public override fsResult TrySerialize(object instance, out fsData serialized) {
			var dict = new Dictionary<string, fsData>();
			serialized = new fsData(dict);
			return DoSerialize((TModel)instance, dict);
		}

		public override fsResult TryDeserialize(fsData data, ref object instance) {
			var dict = data.AsDictionary;
			if (dict == null) return fsResult.Fail(typeof(TModel).Name + " is not stored as a dictionary");
			var model = (TModel)(instance ?? CreateInstance(data, typeof(TModel)));
			var result = DoDeserialize(dict, ref model);
			instance = model;
			return result;
		}

		protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);
		protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);

		protected fsResult SerializeMember<TMember>(Dictionary<string, fsData> data, string name, TMember value) {
			var result = Serializer.TrySerialize(typeof(TMember), value, out var item);
			data[name] = item;
			return result;
		}

		protected fsResult DeserializeMember<TMember>(Dictionary<string, fsData> data, string name, out TMember value) {
			object item = null;
			var result = data.TryGetValue(name, out var d) ? Serializer.TryDeserialize(d, typeof(TMember), ref item) : fsResult.Fail("Unable to find member \"" + name + "\"");
			value = result.Failed ? default : (TMember)item;
			return result;
		}
	}
}

// The game's converters name this namespace in their using lines; nothing in it is needed.
namespace FullSerializer.Internal {
}
