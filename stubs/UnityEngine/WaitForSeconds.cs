// Stand-in for Unity's WaitForSeconds: scaled time; the wait's state is kept by the coroutine, not here.
namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
