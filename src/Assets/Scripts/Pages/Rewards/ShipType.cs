namespace letters.Scripts.Pages.Rewards
{
    /// <summary>
    /// The kind of ship being built; an index into ShipRack.RackPanels.
    /// </summary>
    public enum ShipType
    {
        Dolphin,
        Submarine,
        Count
    }
}
