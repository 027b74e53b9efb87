using GalaSoft.MvvmLight.Ioc;
using RalvaTix.Abstract;

namespace RalvaTix.Service
{
    /// <summary>
    /// Declares no members; the view model resolves links through ServiceLocator by name.
    /// </summary>
    public class ProtocalServiceFactory
    {
    }
}
