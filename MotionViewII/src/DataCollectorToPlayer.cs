namespace DataCollectorInterface
{
    // What the data collector uses of the player it collects for.
    public interface DataCollectorToPlayer
    {
        string projectFolder { get; set; }
    }
}
