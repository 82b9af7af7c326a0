using UnityEngine;

namespace Brarario.Unity.InputControl.Messages {
    /// <summary>
    /// The tutorials keep their progress in PlayerPrefs under PROGRESS_KEY; clearing it shows every
    /// tutorial again.
    /// </summary>
    public class TutorialProgressCleaner : ITutorialProgressCleaner {
        public const string PROGRESS_KEY = "TutorialProgress";

        public void ResetTutorialProgress() => PlayerPrefs.DeleteKey(PROGRESS_KEY);
    }
}
