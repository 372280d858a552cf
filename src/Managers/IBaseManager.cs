namespace ru.alvivex.multiplayer_cars.Managers
{
    /// <summary>
    /// Marks a component that GameManager.AddManager may add; it asks for no members.
    /// </summary>
    public interface IBaseManager
    {
    }
}
