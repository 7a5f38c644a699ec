/*
 * Maps integer ids to weak references on tree items, split by value into reference ids (below
 * -32767), static ids (-32767 to 32766) and runtime ids (32767 and up). Init reserves the ids
 * found in an XML document, and GetNextId hands out unused runtime ids. RegisterId and
 * RegisterStaticId bind items to ids, and Clear drops all but the static entries. Weak references
 * let items be collected, and a collected runtime entry becomes reusable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ObjectRepository
{
	public static class IdRegistry
	{
		#region fields

		public const int UndefinedId = 0;
		private const int MinRuntimeId = 32767;
		private const int MinStaticId = -32767;

		private static readonly Logger Logger;

		private static readonly Dictionary<int, WeakReference> Registry;

		private static int runtimeIdCounter;

		#endregion fields

		#region constructor

		static IdRegistry()
		{
			Logger = LogManager.GetCurrentClassLogger();
			// The counter is incremented before use, so the first GetNextId after start or Clear
			// returns 32768.
			runtimeIdCounter = MinRuntimeId;
			Registry = new Dictionary<int, WeakReference>();
		}

		#endregion constructor

		#region methods

		public static void Clear()
		{
			runtimeIdCounter = MinRuntimeId;
			// Keys are copied with ToList because removing from the dictionary while enumerating
			// its keys would throw.
			foreach (int key in Registry.Keys.Where(key => !IsIdStaticItem(key)).ToList())
			{
				Registry.Remove(key);
			}
		}

		public static void Init(XElement document)
		{
			var ids = from element in document.Descendants()
						where element.Attribute("Id") != null
						select int.Parse(element.Attribute("Id").Value);
			foreach (int id in ids)
			{
				// A null entry reserves the id: RegistryContainsId treats it as taken, so
				// GetNextId skips ids already present in the document.
				Registry[id] = null;
			}
		}

		public static int GetNextId()
		{
			// find next registry entry id that is free or empty weak ref.
			// references to runtime ids may be resolved later so they might not be empty.
			do
			{
				runtimeIdCounter++;
				// If the counter overflows past int.MaxValue it turns negative and restarts at
				// MinRuntimeId.
				if (!IsIdRuntimeItem(runtimeIdCounter))
				{
					runtimeIdCounter = MinRuntimeId;
				}
			} while (RegistryContainsId(runtimeIdCounter));
			return runtimeIdCounter;
		}

		public static int GetReferenceFromId(int id)
		{
			// Runtime ids become references by negation, so 40000 gives -40000, while reference
			// and static ids pass through unchanged.
			return IsIdReference(id) || IsIdStaticItem(id)
						? id
						: -id;
		}

		public static ITreeViewItem GetRegisteredItem(string id)
		{
			return GetRegisteredItem(int.Parse(id));
		}

		public static ITreeViewItem GetRegisteredItem(int id)
		{
			if (id.Equals(UndefinedId))
			{
				return null;
			}

			if (!Registry.ContainsKey(id))
			{
				throw new MeldaRoException("Registry does not contain key {0}", id.ToString());
			}
			// Returns null for a reserved id or for one whose item was collected.
			return (ITreeViewItem) Registry[id]?.Target;
		}

		public static bool IsIdReference(int id)
		{
			return id < MinStaticId;
		}

		public static bool IsIdRuntimeItem(int id)
		{
			return id >= MinRuntimeId;
		}

		public static void RegisterId(ITreeViewItem item, int newId)
		{
			ITreeViewItem duplicateId = null;
			if (IsIdRuntimeItem(newId) && Registry.ContainsKey(newId) && Registry[newId] != null)
			{
				Logger.Warn("Id {0} was already registered", newId);
				duplicateId = (ITreeViewItem) Registry[newId].Target;
			}
			Registry[newId] = new WeakReference(item);
			if (IsIdRuntimeItem(newId))
			{
				if (duplicateId != null)
				{
					duplicateId.Id = GetNextId();
				}
				// The item's previous id, read from item.Id, is released only while its entry
				// still points at this item.
				if (Registry.ContainsKey(item.Id) && Registry[item.Id]?.Target == item)
				{
					Registry.Remove(item.Id);
				}
			}
		}

		public static void RegisterStaticId(ITreeViewItem item, int? idToSet = null)
		{
			if (!idToSet.HasValue)
			{
				idToSet = item.Id;
			}
			if (IsIdStaticItem(idToSet.Value))
			{
				if (!Registry.ContainsKey(idToSet.Value))
				{
					Registry.Add(idToSet.Value, new WeakReference(item));
				}
				else
				{
					throw new MeldaRoException(string.Format("Static id {0} is already registered", item.Id));
				}
			}
			else
			{
				throw new MeldaRoException(
					string.Format(
						"Static id {0} is not allowed. Static ids must be between {1} and {2}",
						item.Id, MinStaticId, MinRuntimeId - 1));
			}
		}

		private static bool IsIdStaticItem(int id)
		{
			return id >= MinStaticId && id < MinRuntimeId;
		}

		private static bool RegistryContainsId(int id)
		{
			// An id is taken when it is reserved or its item is still alive.
			return Registry.ContainsKey(id) &&
					(Registry[id] == null || Registry[id].Target != null);
		}

		#endregion methods
	}
}
