/*
 * UnlockAchievement reports an achievement as 100 percent done through Social, turning the index
 * into an id through GameConstructor. SaveData stores CloudVariables.ImportantValues in
 * PlayerPrefs as comma-joined text.
 */
using UnityEngine;

namespace CyneVik.Utils
{
    /// <summary>
    /// Google Play Games: достижения и сохранение важных значений
    /// </summary>
    public static class GpGames
    {
        public static void UnlockAchievement(int id)
        {
            Social.ReportProgress(GameConstructor.GameConstructor.Instance.getGpGamesAchievementsId(id), 100.0, success => { });
        }

        public static void SaveData()
        {
            // Values 0, 1, 1 are stored as "0,1,1".
            PlayerPrefs.SetString("ImportantValues", string.Join(",", CloudVariables.ImportantValues));
        }
    }
}
