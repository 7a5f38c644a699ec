/*
 * Hands out slot indexes 0 to maxNumber-1 and keeps one used flag per slot. GetNextIndex finds the
 * first free slot, Register claims it and DeRegister frees it. MaximumReached fires with true when
 * the last free slot is claimed, and with false when a slot is freed while all slots are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration
{

    public class ConsecutiveNumberGenerator
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public int MaxNumber
        {
            get;
            private set;
        }

        public int NumbersUsed
        {
            get
            {
                return myUsedNumbers.Count(b => b);
            }
        }

        private readonly List<bool> myUsedNumbers;

        public ConsecutiveNumberGenerator(int maxNumber)
        {
            MaxNumber = maxNumber;
            // The list starts with maxNumber false entries so the indexer can set any slot
            // directly. With maxNumber 0 the list is empty, TrueForAll reports full, and every
            // Register call throws.
            myUsedNumbers = new List<bool>(new bool[maxNumber]);
        }

        public event Action<bool> MaximumReached;
        
        public void DeRegister(int index)
        {
            // The check runs before the slot is cleared, so the false event fires only when
            // leaving the full state: with 3 slots all used, DeRegister(1) raises false and then
            // frees slot 1.
            if (myUsedNumbers.TrueForAll(i => i))
            {
                OnMaximumReached(false);
            }
            myUsedNumbers[index] = false;
            Logger.Info("Deregister Index {0}", index);
        }


        public int GetNextIndex()
        {
            // Returns -1 when every slot is used.
            return myUsedNumbers.IndexOf(false);
        }

        public bool IndexIsUsed(int index)
        {
            return myUsedNumbers[index];
        }


        public bool IsMaximumReached()
        {
            return myUsedNumbers.TrueForAll(i => i);
        }

        public void Register(int index)
        {
            if (index < 0 || index >= MaxNumber || IndexIsUsed(index))
            {
                throw new MeldaRoException("Index is not valid");
            }
            myUsedNumbers[index] = true;
            if (myUsedNumbers.TrueForAll(i => i))
            {
                Logger.Info("Maximum reached");
                OnMaximumReached(true);
            }

            Logger.Info("Registered Index {0}", index);
        }

        private void OnMaximumReached(bool isReached)
        {
            var handler = MaximumReached;
            if (handler != null)
            {
                handler(isReached);
            }
        }
    }
}
