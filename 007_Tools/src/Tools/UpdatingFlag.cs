/*
 * Counts nested update scopes. Each call to Update returns a disposable Flag that raises a shared
 * counter when it is created and lowers it on Dispose, and IsUpdating is true while the counter is
 * above zero. Disposing each Flag exactly once, for example through using, keeps the count
 * balanced.
 */
namespace MeldaRo.Tools
{
    public class UpdatingFlag
    {
        public class Flag : System.IDisposable
        {
            private readonly Ref<int> myUpdatingFlag;

            internal Flag(Ref<int> updatingFlag)
            {
                myUpdatingFlag = updatingFlag;
                // The increment reads through the getter and writes through the setter, and each
                // of them takes the lock separately.
                myUpdatingFlag.Value++;
            }

            public void Dispose()
            {
                myUpdatingFlag.Value--;
            }
        }

        private readonly object myLockObject = new object();

        private int myUpdateCounter;

        public bool IsUpdating
        {
            get
            {
                lock (myLockObject)
                {
                    return myUpdateCounter > 0;
                }
            }
        }

        public Flag Update()
        {
            // Every Flag wraps accessors to this instance's counter, so concurrent scopes add up.
            return new Flag(new Ref<int>(
                () =>
                {
                    lock (myLockObject)
                    {
                        return myUpdateCounter;
                    }
                },
                value =>
                {
                    lock (myLockObject)
                    {
                        myUpdateCounter = value;
                    }
                }));
        }
    }
}
