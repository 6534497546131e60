namespace IXNETEC.Business
{
    /// <summary>
    /// The state of one tutorial step (user row).
    /// Views subscribe to it, so every set raises PropertyChanged.
    /// </summary>
    public class UserTutorial : ObservableObject
    {
        public int UserTutorialId { get; set { Set(ref field, value); } }
        public string TutorialName { get; set { Set(ref field, value); } }
        public string RequireTutorialName { get; set { Set(ref field, value); } }
        public string ActionType { get; set { Set(ref field, value); } }
    }
}
