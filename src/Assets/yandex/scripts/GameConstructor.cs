/*
 * A singleton prefab holding inspector-set leaderboard and achievement ID arrays plus other
 * fields, which static helpers read by name through reflection.
 */
using UnityEngine;

namespace CyneVik.GameConstructor
{
    [CyneVik.Utils.Prefab("GameConstructor")]
    public class GameConstructor : SingletonPrefab<GameConstructor>
    {
        [SerializeField] public string[] gpGamesLeaderboardIds;
        [SerializeField] public string[] gpGamesAchievementIds;

        /// <summary>
        /// An id at or past the end, such as 3 for a length of 3, logs an error and returns an
        /// empty string.
        /// </summary>
        public string getGpGamesLeaderboardId(int id)
        {
            if (gpGamesLeaderboardIds.Length <= id)
            {
                Debug.LogError("Can not find leaderboard with id = " + id);
                return string.Empty;
            }
            else
                return gpGamesLeaderboardIds[id];
        }

        /// <summary>
        /// Follows the same bounds rule as the leaderboard lookup.
        /// </summary>
        public string getGpGamesAchievementsId(int id)
        {
            if (gpGamesAchievementIds.Length <= id)
            {
                Debug.LogError("Can not find achievements with id = " + id);
                return string.Empty;
            }
            else
                return gpGamesAchievementIds[id];
        }

        /// <summary>
        /// Finds a public instance field by exact name on the runtime type and reads it from
        /// _instance; "as string" yields null for non-string values, while the casts below throw on
        /// a mismatch.
        /// </summary>
        public static string GetString(string fieldName)
        {
            return GameConstructor.Instance.GetType().GetField(fieldName).GetValue(_instance) as string;
        }

        public static Texture GetTexture(string fieldName)
        {
            return (Texture)GameConstructor.Instance.GetType().GetField(fieldName).GetValue(_instance);
        }

        public static T GetValue<T>(string fieldName)
        {
            return (T)GameConstructor.Instance.GetType().GetField(fieldName).GetValue(_instance);
        }
    }
}
