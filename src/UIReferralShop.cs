/*
 * Builds a referral shop screen. Setup first tears down the previous category object and binding.
 * It then configures the share-code panel and instantiates a category from a template, whose
 * container callback finds or adds the ReferralShopDataView that lists the products. Product
 * entries are copied into an observable collection that the BindDataModel is bound to, and
 * UpdateIsBuy later replaces entries in that collection. Invited-person counts arrive through a
 * handler passed to the caller's subscribe actions and are written into the category text, and
 * OnDestroy unsubscribes that handler once Setup has stored parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Pritaza;
using Dml.Event;
using UnityEngine;
using UnityEngine.UI;
using Pritaza.UIKit;

public class UIReferralShop : MonoBehaviour
{
		public struct Param
		{
				public ReferralShopData ReferralShopData;
				public string ReferralCode;
				public Action<string> OnCopyToClipboard;
				public Action OnInvite;
				public Action<int> OnGetItem;
				public Action<Subscriber<uint>> OnSubscribeInvitePerson;
				public Action<Subscriber<uint>> OnUnsubscribeInvitePerson;
		}

		public class ReferralShopData
		{
				public string CategoryTitle { get; }
				public string InvitedPersonCount { get; }
				public List<ReferralShopDataView.ReferralShopData> ReferralShopDataView { get; }

				public ReferralShopData(string categoryTitle, string invitedPersonCount,
						List<ReferralShopDataView.ReferralShopData> referralShopDataView)
				{
						CategoryTitle = categoryTitle;
						InvitedPersonCount = invitedPersonCount;
						ReferralShopDataView = referralShopDataView;
				}
		}
		
		[SerializeField] private UIShareReferralCode shareReferralCode;
		[SerializeField] private GameObject categoryTemplate;
		[SerializeField] private GameObject productTemplate;
		[SerializeField] private RectTransform content;
		[SerializeField] private ScrollRect scroll;

		/// <summary>
		/// This one instance lives across Setup calls. It is cleared rather than replaced, so the
		/// old model can be unbound from it and the new model bound to it.
		/// </summary>
		private ObservableCollection<ReferralShopDataView.ReferralShopData>
				observeReferralShopData = new ObservableCollection<ReferralShopDataView.ReferralShopData>();

		private Param param;
		private ReferralShopDataView referralShopDataView;
		private BindDataModel<ReferralShopDataView.ReferralShopData> referralShopModel;
		private GameObject categoryObj;
		private UIReferralCategory category;

		public void Setup(Param param)
		{
				this.param = param;

				if (categoryObj != null)
				{
						Destroy(categoryObj);
				}

				// Cleared so that a view found in an earlier Setup is not reused if the new
				// category's callback has not assigned one yet.
				referralShopDataView = null;
				if (referralShopModel != null)
				{
						// Detaches the previous model from the shared collection before a new
						// model is created for it.
						referralShopModel.UnbindData(observeReferralShopData);
				}

				referralShopModel = new BindDataModel<ReferralShopDataView.ReferralShopData>();
				observeReferralShopData.Clear();

				if (shareReferralCode != null)
				{
						shareReferralCode.Setup(param.ReferralCode, param.OnCopyToClipboard, param.OnInvite);
				}

				categoryObj = Instantiate(categoryTemplate, content.transform);
				category = categoryObj.GetComponent<UIReferralCategory>();

				if (category != null)
				{
						category.Setup(param.ReferralShopData.CategoryTitle, param.ReferralShopData.InvitedPersonCount,
								container =>
								{
										// Reuses a ReferralShopDataView already on the container
										// and adds one only when none is found.
										referralShopDataView = container.GetComponent<ReferralShopDataView>();
										if (referralShopDataView == null)
										{
												referralShopDataView = container.AddComponent<ReferralShopDataView>();
										}
								});

						foreach (var item in param.ReferralShopData.ReferralShopDataView)
						{
								observeReferralShopData.Add(item);
						}

						// The collection is bound only after all items are added.
						referralShopModel.BindData(observeReferralShopData);

						// Stays null unless the category callback has already run. In that case
						// the product view is left without a model.
						if (referralShopDataView != null)
						{
								referralShopDataView.Setup(referralShopModel, productTemplate, param.OnGetItem);
						}
				}

				// Removing the handler before adding it means a repeated Setup leaves a single
				// registration instead of stacking duplicates.
				param.OnUnsubscribeInvitePerson(OnUpdateInvitePerson);
				param.OnSubscribeInvitePerson(OnUpdateInvitePerson);
		}

		public void UpdateIsBuy(int id, bool isBuy)
		{
				if (observeReferralShopData != null)
				{
						var index = FindReferralShopIndex(id);
						if (index != -1)
						{
								// The entry is swapped for the value UpdateIsBuy returns, so the
								// collection raises a replace notification. An unknown id leaves
								// the collection unchanged.
								observeReferralShopData[index] = observeReferralShopData[index].UpdateIsBuy(isBuy);
						}
				}
		}

		public ReferralShopDataView.ReferralShopData GetReferralShopData(int id)
		{
				if (observeReferralShopData != null)
				{
						var index = FindReferralShopIndex(id);
						if (index != -1)
						{
								return observeReferralShopData[index];
						}
				}

				// Returned when no entry has the given id.
				return null;
		}

		private void OnUpdateInvitePerson(uint value)
		{
				if (category != null)
				{
						category.UpdateInvitePerson($"ชวนสำเร็จ {value} คน");
				}
		}

		/// <summary>
		/// Copies the collection to a list to use FindIndex. This gives -1 when no entry matches
		/// and the first match when ids repeat.
		/// </summary>
		private int FindReferralShopIndex(int id)
				=> observeReferralShopData.ToList().FindIndex(data => data.Id == id);

		protected void OnDisable()
		{
				if (scroll != null)
				{
						// A vertical normalized position of 1 is the top of a Unity ScrollRect, so
						// the list starts at the top the next time it is shown.
						scroll.verticalNormalizedPosition = 1f;
				}
		}

		protected void OnDestroy()
		{
				// A default Param means Setup never ran, so there is no unsubscribe delegate to
				// call.
				if (!param.Equals(default(Param)))
				{
						param.OnUnsubscribeInvitePerson(OnUpdateInvitePerson);
				}
		}
}
