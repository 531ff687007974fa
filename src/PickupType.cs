namespace IndextUtility
{
    /// <summary>
    /// Pickup type codes, as the gameplay screens hand them to Pickup: 0 health, 1 mine, 2 money.
    /// </summary>
    enum PickupType
    {
        Health, Mine, Money
    }
}
