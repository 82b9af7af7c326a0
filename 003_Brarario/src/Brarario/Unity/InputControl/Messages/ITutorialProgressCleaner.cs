namespace Brarario.Unity.InputControl.Messages {
    /// <summary>
    /// The settings screens are given one so they can reset tutorial progress.
    /// </summary>
    public interface ITutorialProgressCleaner {
        void ResetTutorialProgress();
    }
}
