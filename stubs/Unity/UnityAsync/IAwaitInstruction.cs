// Stand-in for UnityAsync (muckSponge): the instruction interface; awaitable through AwaitExtensions.GetAwaiter.
namespace UnityAsync
{
    public interface IAwaitInstruction
    {
        bool IsCompleted();
    }
}
