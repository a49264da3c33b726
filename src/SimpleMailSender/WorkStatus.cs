namespace SimpleMailSender
{
    public enum WorkStatus
    {
        /// <summary>
        /// Stored as an int. 0 is the column default and marks an item not yet sent.
        /// </summary>
        None = 0,
        Successful,
        Failed,
    }
}
