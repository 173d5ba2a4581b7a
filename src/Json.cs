/*
 * Turns a saved object into JSON text and back through FullSerializer, whose direct converters
 * (FullSerializer.Speedup) store GameData and its records. Text that cannot be read back, or a
 * value that fails to convert, throws, so the caller can treat the save as corrupted.
 */
using System;
using FullSerializer;

public static class Json {
	private static readonly fsSerializer Serializer = new fsSerializer();

	public static string Serialize(Type type, object value) {
		Serializer.TrySerialize(type, value, out var data).AssertSuccessWithoutWarnings();
		return fsJsonPrinter.CompressedJson(data);
	}

	public static object Deserialize(Type type, string serializedState) {
		object deserialized = null;
		Serializer.TryDeserialize(fsJsonParser.Parse(serializedState), type, ref deserialized).AssertSuccessWithoutWarnings();
		return deserialized;
	}
}
