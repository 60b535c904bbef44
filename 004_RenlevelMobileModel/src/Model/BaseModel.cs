/*
 * Empty abstract base with no members; deriving from it adds only a shared type.
 */
namespace Renlevel.Mobile.Model.Model
{
    public abstract class BaseModel
    { }
}
