/*
 * An awaitable, cancellable Show paired with a synchronous Skip for animated views.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BeastBreaker.Scoring
{
    public interface IAnimatedView
    {
        Task Show(CancellationToken cancellationToken);
        void Skip();
    }
}
