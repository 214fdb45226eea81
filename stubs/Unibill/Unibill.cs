// Stand-in for the Unibill billing library and the store behind it. No store is reached and nobody
// pays: every purchase fails and a restore finds nothing. Only a test's own call to
// ApprovePurchasesForTest lets purchases complete; a restore then finds what was bought.
using System;
using System.Collections.Generic;

namespace Unibill
{
	public enum UnibillState
	{
		SUCCESS
	}

	public class PurchasableItem
	{
		public string Id { get; internal set; }
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; internal set; }
	}

	public static class Unibiller
	{
		static List<PurchasableItem> items = new List<PurchasableItem>();
		static List<string> errors = new List<string>();
		static List<string> owned = new List<string>();
		static bool approved;

		public static event Action<UnibillState> onBillerReady;
		public static event Action<PurchasableItem> onPurchaseCancelled;
		public static event Action<PurchasableItem> onPurchaseFailed;
		public static event Action<PurchasableItem> onPurchaseRefunded;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
		public static event Action<bool> onTransactionsRestored;

		public static bool Initialised { get; private set; }
		public static PurchasableItem[] AllPurchasableItems { get { return items.ToArray(); } }
		public static string[] Errors { get { return errors.ToArray(); } }

		public static void Initialise()
		{
			Initialised = true;
			if (onBillerReady != null)
			{
				onBillerReady(UnibillState.SUCCESS);
			}
		}

		/// <summary>The store offers whatever product the game asks for.</summary>
		public static PurchasableItem GetPurchasableItemById(string id)
		{
			PurchasableItem item = items.Find(i => i.Id == id);
			if (item == null)
			{
				item = new PurchasableItem { Id = id };
				items.Add(item);
			}
			return item;
		}

		public static void initiatePurchase(string id)
		{
			PurchasableItem item = GetPurchasableItemById(id);
			if (approved)
			{
				owned.Add(id);
				onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item });
			}
			else
			{
				errors.Add("PURCHASE_FAILED: no payment can be made on this machine");
				onPurchaseFailed(item);
			}
		}

		public static void restoreTransactions()
		{
			foreach (string id in owned)
			{
				onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = GetPurchasableItemById(id) });
			}
			onTransactionsRestored(true);
		}

		public static void ApprovePurchasesForTest()
		{
			approved = true;
		}
	}
}
