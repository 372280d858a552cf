/*
 * Keeps the saved record of chest openings: per chest Ident a try count, the epoch seconds of the
 * last opening, and a count per drawn part Ident. Reads find an entry by Ident and answer 0 when
 * there is none, so they never add entries. The two Increase methods create missing entries
 * through GetOrAdd, change them and then raise the change event. Neither Increase method touches
 * what the other one counts.
 */
using System;
using System.Collections.Generic;
using ru.alvivex.multiplayer_cars.Data.Static.Chest;
using ru.alvivex.multiplayer_cars.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace ru.alvivex.multiplayer_cars.Data.Dynamic.Chest
{
    /// <summary>
    /// What the user has opened, per chest Ident; every change raises ChestsDataChangedEvent.
    /// </summary>
    [Serializable]
    public class ChestsDataContainer
    {
        /// <summary>
        /// Unity's serializer skips readonly fields, so listeners are never saved; only _chests is.
        /// </summary>
        public readonly UnityEvent ChestsDataChangedEvent = new UnityEvent();

        [SerializeField] private List<ChestData> _chests = new List<ChestData>();

        /// <summary>
        /// Epoch seconds of the last opening, or 0 when the chest was never opened.
        /// </summary>
        public uint GetChestLastUpdateTime(ChestStaticData chest)
        {
            ChestData data = Find(chest);
            return data == null ? 0 : data.LastUpdateTime;
        }

        public int GetChestTries(ChestStaticData chest)
        {
            ChestData data = Find(chest);
            return data == null ? 0 : data.Tries;
        }

        /// <summary>
        /// How many times the part with that Ident was drawn from the chest.
        /// </summary>
        public int GetChestPartCounts(ChestStaticData chest, ChestPartItem part)
        {
            ChestData data = Find(chest);
            // A missing chest entry and a missing part entry both give 0.
            ChestPartData partData = data == null ? null : data.Parts.Find(p => p.Ident == part.Ident);
            return partData == null ? 0 : partData.Count;
        }

        /// <summary>
        /// Counts one more try, opened now.
        /// </summary>
        public void IncreaseChest(ChestStaticData chest)
        {
            // On a chest's first call the entry is added with 0 tries, so Tries becomes 1.
            ChestData data = GetOrAdd(chest);
            data.Tries++;
            data.LastUpdateTime = TimeUtils.EpochNow;
            ChestsDataChangedEvent.Invoke();
        }

        public void IncreaseChestPartCount(ChestStaticData chest, ChestPartItem part)
        {
            ChestData data = GetOrAdd(chest);
            ChestPartData partData = data.Parts.Find(p => p.Ident == part.Ident);
            // The first draw of a part adds an entry with Count 0, which the next line makes 1.
            if (partData == null)
            {
                partData = new ChestPartData { Ident = part.Ident };
                data.Parts.Add(partData);
            }

            partData.Count++;
            ChestsDataChangedEvent.Invoke();
        }

        private ChestData Find(ChestStaticData chest)
        {
            // Ident strings compare with ==, which is ordinal and case-sensitive; the first match
            // wins.
            return _chests.Find(c => c.Ident == chest.Ident);
        }

        private ChestData GetOrAdd(ChestStaticData chest)
        {
            ChestData data = Find(chest);
            if (data == null)
            {
                data = new ChestData { Ident = chest.Ident };
                _chests.Add(data);
            }

            return data;
        }
    }

    [Serializable]
    public class ChestData
    {
        public string Ident;
        public uint LastUpdateTime;
        public int Tries;
        public List<ChestPartData> Parts = new List<ChestPartData>();
    }

    [Serializable]
    public class ChestPartData
    {
        public string Ident;
        public int Count;
    }
}
