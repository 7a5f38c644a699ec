/*
 * Holds a nullable struct value and records whether the latest assignment changed an existing
 * value.
 */
using System;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Tools
{
    public struct ValueChangeTrigger<TDataType>
        where TDataType : struct
    {
        #region custom properties

        public bool IsTriggered { get; private set; }

        private Nullable<TDataType> myValue;

        [UsedImplicitly]
        public Nullable<TDataType> Value
        {
            get
            {
                return myValue;
            }
            set
            {
                // The very first assignment never triggers because there is no prior value. For
                // example, 3 then 5 sets IsTriggered, while 5 then 5 clears it.
                IsTriggered = myValue.HasValue && !myValue.Equals(value);
                myValue = value;
            }
        }

        #endregion

        #region methods

        public TDataType GetValue()
        {
            return myValue.GetValueOrDefault();
        }

        #endregion
    }
}
