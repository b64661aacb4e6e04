// Stand-in of the game host: the missions' story dialogs, joined from dialogs.json into the missions' level data.
using System.Linq;

namespace Game
{
    public static class DialogPlay
    {
        /// <summary>
        /// Puts each dialog line of dialogs.json, with its character, into its mission's first (EASY) difficulty, in the
        /// DialogMission of its trigger: the UI reads a mission's dialogs there.
        /// </summary>
        public static void JoinMissions(this DialogComponent dialogs, MissionComponent missions)
        {
            foreach (var dialog in dialogs.Dialogs)
            {
                var difficulty = missions?.GetLevelData(dialog.LevelType, dialog.Scenario, dialog.Mission)?.Difficulties.FirstOrDefault(d => d.Level == Difficulty.EASY);
                if (difficulty == null) continue;
                dialog.CharacterObj = dialogs.CharacterDefinitions.TryGetValue(dialog.Character ?? "", out var character) ? character : null;
                var group = difficulty.DialogMission.FirstOrDefault(m => m.TriggerType == dialog.Trigger);
                if (group == null) difficulty.DialogMission.Add(group = new DialogMission { TriggerType = dialog.Trigger });
                group.DialogList.Add(dialog);
            }
        }
    }
}
