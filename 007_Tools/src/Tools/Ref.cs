using System;

namespace MeldaRo.Tools
{
    /// <summary>A value reached through a getter and a setter, e.g. an element of a device array.</summary>
    public class Ref<T>
    {
        private readonly Func<T> myGetter;
        private readonly Action<T> mySetter;

        public Ref(Func<T> getter, Action<T> setter)
        {
            myGetter = getter;
            mySetter = setter;
        }

        public T Value
        {
            get { return myGetter(); }
            set { mySetter(value); }
        }
    }
}
