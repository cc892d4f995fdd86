using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Lanretor.Events;
using Lanretor.Util;

namespace Lanretor.Monetization
{
	/// <summary>
	/// The game's side of Unity IAP: lists the products of productDefinitions with the store,
	/// gives their prices and buys them. A bought product is checked by the Validator when one
	/// is set; only a product that is paid and valid is granted, through PurchaseReceiver, and
	/// announced with UniversalEvents.DidPurchaseInapp. A failed purchase goes to the receiver's
	/// failed path and grants nothing.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/Purchase Manager")]
	public class PurchaseManager : SingletonBehaviour<PurchaseManager>, IStoreListener
	{
		public ProductDefinitionList productDefinitions;

		private IStoreController _controller;
		private IPurchaseValidator _validator;

		private Action<PurchaseManager, Product, ValidationResult> _purchaseCompleted;

		/// <summary>
		/// Raised for every paid purchase once it is checked, with the check's outcome (Success
		/// when no Validator is set).
		/// </summary>
		public event Action<PurchaseManager, Product, ValidationResult> PurchaseCompleted
		{
			add
			{
				_purchaseCompleted -= value;
				_purchaseCompleted += value;
			}
			remove
			{
				_purchaseCompleted -= value;
			}
		}

		/// <summary>
		/// True once the store has answered with the products.
		/// </summary>
		public bool IsInitialized { get { return _controller != null; } }

		/// <summary>
		/// The store's products; empty until initialized.
		/// </summary>
		public Product[] Products { get { return IsInitialized ? _controller.products.all : new Product[0]; } }

		/// <summary>
		/// The Amazon account of the purchases; set only by the Amazon store, which this build
		/// does not configure, so it stays null.
		/// </summary>
		public string AmazonUserId { get; private set; }

		public IPurchaseValidator Validator
		{
			get { return _validator; }
			set { _validator = value; }
		}

		protected override void SingleAwake()
		{
			base.SingleAwake();

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			if (productDefinitions != null && productDefinitions.GetProductDefinitionList() != null)
			{
				foreach (UnityProductDefinition definition in productDefinitions.GetProductDefinitionList())
				{
					builder.AddProduct(definition.id, definition.type);
				}
			}
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Starts buying; the outcome arrives later. Before the store is ready the purchase fails
		/// at once.
		/// </summary>
		public void Purchase(string productId)
		{
			if (!IsInitialized)
			{
				DidFail(productId, PurchaseFailureReason.PurchasingUnavailable);
				return;
			}
			_controller.InitiatePurchase(productId);
		}

		/// <summary>
		/// The store's localized price text ("$0.99"), or null when the store does not know the
		/// product.
		/// </summary>
		public string GetPriceForProductId(string productId)
		{
			Product product = ProductForId(productId);
			return product != null ? product.metadata.localizedPriceString : null;
		}

		/// <summary>
		/// The localized price as a number, 0 when unknown.
		/// </summary>
		public decimal GetDecimalPriceForProductId(string productId)
		{
			Product product = ProductForId(productId);
			return product != null ? product.metadata.localizedPrice : 0m;
		}

		/// <summary>
		/// The ISO currency code of the localized price ("USD"), or null when unknown.
		/// </summary>
		public string GetCurrencyCodeForProductId(string productId)
		{
			Product product = ProductForId(productId);
			return product != null ? product.metadata.isoCurrencyCode : null;
		}

		Product ProductForId(string productId)
		{
			return IsInitialized && productId != null ? _controller.products.WithID(productId) : null;
		}

		#region IStoreListener

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_controller = controller;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogWarning("Purchasing could not be initialized: " + error);
		}

		/// <summary>
		/// A paid purchase. With a Validator it stays pending with the store until the check
		/// answers.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			Product product = e.purchasedProduct;
			if (_validator == null)
			{
				DidComplete(product, ValidationResult.Success);
				return PurchaseProcessingResult.Complete;
			}

			_validator.ValidatePurchase(product, (validatedProduct, result) => {
				_controller.ConfirmPendingPurchase(validatedProduct);
				DidComplete(validatedProduct, result);
			});
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			DidFail(product.definition.id, reason);
		}

		#endregion

		void DidComplete(Product product, ValidationResult result)
		{
			if (result == ValidationResult.Success)
			{
				PurchaseReceiver receiver = PurchaseReceiver.Instance;
				if (receiver != null)
				{
					receiver.GrantPurchase(product);
				}
				EventManager eventManager = EventManager.Instance;
				if (eventManager != null)
				{
					eventManager.TriggerEvent(new UniversalEvents.DidPurchaseInapp(product.definition.id));
				}
			}
			else
			{
				Debug.LogWarning("Purchase of " + product.definition.id + " was not validated: " + result);
				DidFail(product.definition.id, PurchaseFailureReason.SignatureInvalid);
			}

			if (_purchaseCompleted != null)
			{
				_purchaseCompleted(this, product, result);
			}
		}

		void DidFail(string productId, PurchaseFailureReason reason)
		{
			Debug.Log("Purchase of " + productId + " failed: " + reason);
			PurchaseReceiver receiver = PurchaseReceiver.Instance;
			if (receiver != null)
			{
				receiver.PurchaseFailed(productId, reason);
			}
		}
	}
}
