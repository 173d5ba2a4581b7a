/*
 * Converts a character's unlocked and seen flags to and from a stored dictionary under the short
 * keys "Avail" and "Seen", filling an instance that CreateInstance makes empty.
 */
using FullSerializer.Internal;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
    public class CharInfo_DirectConverter : fsDirectConverter<CharInfo> 
    {
        /// <summary>
        /// Both flags' results are added into one fsResult, so a problem with one key reaches the
        /// caller without stopping the other from being written.
        /// </summary>
        protected override fsResult DoSerialize(CharInfo model, Dictionary<string, fsData> serialized) {
            fsResult success = fsResult.Success;

			success += SerializeMember(serialized, "Avail", model.IsAvailable);
			success += SerializeMember(serialized, "Seen", model.IsSeen);

            return success;
        }
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref CharInfo model) {
            var result = fsResult.Success;

			{ bool t_is_available = model.IsAvailable;
			result += DeserializeMember(data, "Avail", out t_is_available); model.IsAvailable = t_is_available; }

			{ bool t_is_seen = model.IsSeen;
			result += DeserializeMember(data, "Seen", out t_is_seen); model.IsSeen = t_is_seen; }

			return result;

        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new CharInfo();
        }
    }

}
