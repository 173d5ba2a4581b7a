/*
 * Stores a level's best time in milliseconds, its mode and its spin flag under the keys "Best",
 * "Mode" and "Spin", and reads them back into a LevelInfo that CreateInstance makes empty. A key
 * changed on one side only stops saved values from loading.
 */
using FullSerializer.Internal;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class LevelInfo_DirectConverter : fsDirectConverter<LevelInfo> 
    {
        protected override fsResult DoSerialize(LevelInfo model, Dictionary<string, fsData> serialized) {
            fsResult success = fsResult.Success;

			success += SerializeMember(serialized, "Best", model.BestTimeMs);
			success += SerializeMember(serialized, "Mode", model.Mode);
			success += SerializeMember(serialized, "Spin", model.Spin);

            return success;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref LevelInfo model) {
            var result = fsResult.Success;

			{ int t_bestTime = model.BestTimeMs;
			result += DeserializeMember(data, "Best", out t_bestTime); model.BestTimeMs = t_bestTime;}

			{ LevelMode t_loadMode = model.Mode;
			result += DeserializeMember(data, "Mode", out t_loadMode); model.Mode = t_loadMode; }

			{ bool t_spin = model.Spin;
			result += DeserializeMember(data, "Spin", out t_spin); model.Spin = t_spin; }


			return result;

        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new LevelInfo();
        }
    }

}
