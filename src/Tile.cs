/*
 * Gives each floor tile a step sound. ForceSound picks a StepSound value, and GetStepSoundKey
 * looks that value up in the shared SoundKeys table to get the audio key.
 */
using UnityEngine;
using System.Collections.Generic;

public enum StepSound : byte
{
    None,
    Sand,
    Grass,
    Wood,
    Stone,
    Carpet,
    Puddle,
    StoneCrk,
    WoodCrk,
    WoodPl,
}
    
public class Tile : MonoBehaviour
{
    public StepSound ForceSound;
    
    /// <summary>
    /// Every StepSound member needs an entry, because the indexer throws KeyNotFoundException for a
    /// missing key. WoodPl reuses the wood key, and None maps to null, so a silent tile yields
    /// null.
    /// </summary>
    public static readonly Dictionary<StepSound, string> SoundKeys = new Dictionary<StepSound, string>
    {
        { StepSound.Grass, "step_grass" },
        { StepSound.Sand, "step_sand" },

        { StepSound.Wood, "step_wood"},
        { StepSound.Stone, "step_stone" },
        { StepSound.Carpet, "step_carpet" },

        { StepSound.Puddle, "step_puddle" },
        { StepSound.StoneCrk, "step_stone_crk" },
        { StepSound.WoodCrk, "step_wood_crk" },
        { StepSound.WoodPl, "step_wood" },
        { StepSound.None, null },
    };

    public string GetStepSoundKey()
    {
        return SoundKeys[ForceSound];
    }
}
