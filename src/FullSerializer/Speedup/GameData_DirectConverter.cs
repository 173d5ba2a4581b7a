/*
 * Saves and restores the whole player profile: level and character records, energy and currency
 * counts, grant and daily timestamps, collected items, play statistics, three free-form variable
 * collections and a spring value. DoSerialize writes each property into the dictionary under a
 * fixed key, and DoDeserialize reads the same keys back, in the same order, into an instance from
 * CreateInstance. Every member's fsResult is summed into one result. The keys are what ties
 * existing saves to these properties, so each key must be spelled the same in both methods.
 */
using FullSerializer.Internal;
using System.Collections.Generic;

namespace FullSerializer.Speedup
{
	public class GameData_DirectConverter : fsDirectConverter<GameData>
	{
		/// <summary>
		/// No values are checked here. Nested values such as Levels, Chars, CollectedTokens, Trophy
		/// and the Var collections are handed to the serializer, which picks their converters by
		/// type.
		/// </summary>
		protected override fsResult DoSerialize (GameData model, Dictionary<string, fsData> serialized)
		{
			fsResult success = fsResult.Success;

			// There is one key per property and no early exit, so a failing member still leaves
			// the others written and adds its failure to the returned result.
			success += SerializeMember (serialized, "Levels", model.Levels);
			success += SerializeMember (serialized, "Chars", model.Chars);
			success += SerializeMember (serialized, "UnlimitedPower", model.UnlimitedPower);
			// LastEnergyGrant, LastCandyGrant and LastBallGrant are three separate timestamps.
			// Each has its own key, beside the Energy, Candy and GuideBall counts written below.
			success += SerializeMember (serialized, "LastEnergyGrant", model.LastEnergyGrant);
			success += SerializeMember (serialized, "LastCandyGrant", model.LastCandyGrant);
			success += SerializeMember (serialized, "LastBallGrant", model.LastBallGrant);
			success += SerializeMember (serialized, "Energy", model.Energy);
			success += SerializeMember (serialized, "Purse", model.Purse);
			success += SerializeMember (serialized, "Gems", model.Gems);
			success += SerializeMember (serialized, "CoinsTotal", model.CoinsTotal);
			success += SerializeMember (serialized, "Candy", model.Candy);
			success += SerializeMember (serialized, "CandyTotal", model.CandyTotal);
			success += SerializeMember (serialized, "GuideBall", model.GuideBall);
			success += SerializeMember (serialized, "GuideTotal", model.GuideTotal);
			success += SerializeMember (serialized, "CharacterId", model.CharacterId);
			success += SerializeMember (serialized, "CollectedTokens", model.CollectedTokens);
			success += SerializeMember (serialized, "LastLevel", model.LastLevel);
			// FirstDaily, LastDaily, LastDailyScene and LastDailyChest together hold the
			// daily-reward state, and all four keys are written on every save.
			success += SerializeMember (serialized, "FirstDaily", model.FirstDaily);
			success += SerializeMember (serialized, "LastDaily", model.LastDaily);
			success += SerializeMember (serialized, "LastDailyScene", model.LastDailyScene);
			success += SerializeMember (serialized, "LastDailyChest", model.LastDailyChest);
			success += SerializeMember (serialized, "PlayTime", model.PlayTime);
			success += SerializeMember (serialized, "Pedometer", model.Pedometer);
			success += SerializeMember (serialized, "Jumps", model.Jumps);
			success += SerializeMember (serialized, "Boxes", model.Boxes);
			success += SerializeMember (serialized, "CthulhuLevel", model.CthulhuLevel);
			success += SerializeMember (serialized, "Rated", model.Rated);
			success += SerializeMember (serialized, "Comics", model.Comics);
			success += SerializeMember (serialized, "Trophy", model.Trophy);
			success += SerializeMember (serialized, "TrophyShine", model.TrophyShine);
			success += SerializeMember (serialized, "AnimalShine", model.AnimalShine);
			// The three free-form collections are stored whole under one key each, so their
			// entries are saved without this converter knowing their names.
			success += SerializeMember (serialized, "VarFloat", model.VarFloat);
			success += SerializeMember (serialized, "VarInt", model.VarInt);
			success += SerializeMember (serialized, "VarString", model.VarString);
			// A property added to GameData needs a matching line in both methods, or it is neither
			// written nor read.
			success += SerializeMember (serialized, "Spring", model.Spring);

			return success;
		}

		/// <summary>
		/// Each block copies the current property into a local, lets DeserializeMember set it
		/// through out, and assigns it back, because a property cannot be passed as an out
		/// argument. The braces keep each local inside its block. The assignment back runs whatever
		/// the call returns, so the summed result is the only sign that a key failed.
		/// </summary>
		protected override fsResult DoDeserialize (Dictionary<string, fsData> data, ref GameData model)
		{
			var result = fsResult.Success;

			{ var t_levels = model.Levels;
				// Levels, Chars and the other collections are replaced by what was read, not
				// merged into the instance's existing contents.
				result += DeserializeMember (data, "Levels", out t_levels); model.Levels = t_levels; }

			{ var t_chars = model.Chars;
				result += DeserializeMember (data, "Chars", out t_chars); model.Chars = t_chars; }

			{ bool t_unlimited = model.UnlimitedPower;
				result += DeserializeMember (data, "UnlimitedPower", out t_unlimited); model.UnlimitedPower = t_unlimited; }

			{ System.DateTime t_last_energy_grant = model.LastEnergyGrant;
				result += DeserializeMember (data, "LastEnergyGrant", out t_last_energy_grant); model.LastEnergyGrant = t_last_energy_grant; }

			{ System.DateTime t_last_candy_grant = model.LastCandyGrant;
				result += DeserializeMember (data, "LastCandyGrant", out t_last_candy_grant); model.LastCandyGrant = t_last_candy_grant; }

			{ System.DateTime t_last_ball_grant = model.LastBallGrant;
				result += DeserializeMember (data, "LastBallGrant", out t_last_ball_grant); model.LastBallGrant = t_last_ball_grant; }

			{ int t_energy = model.Energy;
				result += DeserializeMember (data, "Energy", out t_energy); model.Energy = t_energy; }

			{ int t_coins = model.Purse;
				// t_coins carries the "Purse" value back to Purse, not to CoinsTotal, which has
				// its own key below.
				result += DeserializeMember (data, "Purse", out t_coins); model.Purse = t_coins; }

			{ int t_gems = model.Gems;
				result += DeserializeMember (data, "Gems", out t_gems); model.Gems = t_gems; }

			{ int t_coin_total = model.CoinsTotal;
				result += DeserializeMember (data, "CoinsTotal", out t_coin_total); model.CoinsTotal = t_coin_total; }

			{ int t_candy = model.Candy;
				result += DeserializeMember (data, "Candy", out t_candy); model.Candy = t_candy; }

			{ int t_candy_total = model.CandyTotal;
				result += DeserializeMember (data, "CandyTotal", out t_candy_total); model.CandyTotal = t_candy_total; }

			{ int t_guide_ball = model.GuideBall;
				result += DeserializeMember (data, "GuideBall", out t_guide_ball); model.GuideBall = t_guide_ball; }

			{ int t_guide_ball_total = model.GuideTotal;
				result += DeserializeMember (data, "GuideTotal", out t_guide_ball_total); model.GuideTotal = t_guide_ball_total; }

			{ Protagonist t_character_id = model.CharacterId;
				result += DeserializeMember (data, "CharacterId", out t_character_id); model.CharacterId = t_character_id; }

			{ var t_collected_tokens = model.CollectedTokens;
				result += DeserializeMember (data, "CollectedTokens", out t_collected_tokens); model.CollectedTokens = t_collected_tokens; }

			{ string t_last_level = model.LastLevel;
				result += DeserializeMember (data, "LastLevel", out t_last_level); model.LastLevel = t_last_level; }

			{ System.DateTime t_first_daily = model.FirstDaily;
				result += DeserializeMember (data, "FirstDaily", out t_first_daily); model.FirstDaily = t_first_daily; }

			{ System.DateTime t_last_daily = model.LastDaily;
				result += DeserializeMember (data, "LastDaily", out t_last_daily); model.LastDaily = t_last_daily; }

			{ string t_last_daily_scene = model.LastDailyScene;
				result += DeserializeMember (data, "LastDailyScene", out t_last_daily_scene); model.LastDailyScene = t_last_daily_scene; }

			{ int t_last_daily_chest = model.LastDailyChest;
				result += DeserializeMember (data, "LastDailyChest", out t_last_daily_chest); model.LastDailyChest = t_last_daily_chest; }

			{ float t_playtime = model.PlayTime;
				result += DeserializeMember (data, "PlayTime", out t_playtime); model.PlayTime = t_playtime; }
			
			{ float t_ped = model.Pedometer;
				result += DeserializeMember (data, "Pedometer", out t_ped); model.Pedometer = t_ped; }

			{ int t_jumps = model.Jumps;
				result += DeserializeMember (data, "Jumps", out t_jumps); model.Jumps = t_jumps; }

			{ int t_box = model.Boxes;
				result += DeserializeMember (data, "Boxes", out t_box); model.Boxes = t_box; }

			{ bool t_cthulhu_level = model.CthulhuLevel;
				result += DeserializeMember (data, "CthulhuLevel", out t_cthulhu_level); model.CthulhuLevel = t_cthulhu_level; }

			{ int t_rated = model.Rated;
				result += DeserializeMember (data, "Rated", out t_rated); model.Rated = t_rated; }

			{ int t_comics = model.Comics;
				result += DeserializeMember (data, "Comics", out t_comics); model.Comics = t_comics; }

			{ var t_trophy = model.Trophy;
				result += DeserializeMember (data, "Trophy", out t_trophy); model.Trophy = t_trophy; }
			
			{ var t_trophy_sh = model.TrophyShine;
				result += DeserializeMember (data, "TrophyShine", out t_trophy_sh); model.TrophyShine = t_trophy_sh; }

			{ var t_animal_sh = model.AnimalShine;
			result += DeserializeMember (data, "AnimalShine", out t_animal_sh); model.AnimalShine = t_animal_sh; }

			{ var t_vfloat = model.VarFloat;
				result += DeserializeMember (data, "VarFloat", out t_vfloat); model.VarFloat = t_vfloat; }

			{ var t_vint = model.VarInt;
				result += DeserializeMember (data, "VarInt", out t_vint); model.VarInt = t_vint; }

			{ var t_vstr = model.VarString;
				result += DeserializeMember (data, "VarString", out t_vstr); model.VarString = t_vstr; }

			{ float t_spring = model.Spring;
				result += DeserializeMember (data, "Spring", out t_spring); model.Spring = t_spring; }

			// The combined result is returned even when some keys failed, and the model keeps
			// every value that was assigned back.
			return result;
		}

		/// <summary>
		/// Returns a new GameData from its parameterless constructor and ignores data and
		/// storageType; DoDeserialize then fills this instance.
		/// </summary>
		public override object CreateInstance(fsData data, System.Type storageType) {
			return new GameData();
		}
	}
}
