namespace UserInterface.Bridges.Quest
{
    /// <summary>
    /// Parameters for Quest event. Holds the type of event logged.
    /// </summary>
    public class QuestEventArgs
        {
        /// <summary>
        /// Set from the constructor, so every event carries its type from creation.
        /// </summary>
        public QuestEventType Type { get; set; }
        public QuestEventArgs(QuestEventType type)
        {
            Type = type;
        }
    }
}
