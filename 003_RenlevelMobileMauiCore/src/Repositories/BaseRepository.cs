namespace Renlevel.Mobile.MauiCore.Repositories
{
    /// <summary>
    /// Common base of the repositories; UserRepository derives from it and needs no member.
    /// </summary>
    public abstract class BaseRepository
    {
    }
}
