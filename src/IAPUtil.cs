/*
 * Sets up Unity IAP with eight consumable chip products and keeps one persistent instance that
 * receives every store callback. Awake calls setup, which registers the products and starts
 * initialization; when the store answers, OnInitialized keeps the controller and product list.
 * getProductLocalizedString reads that list to show prices. purchaseItem shows the activity
 * indicator, starts a purchase and stores a callback; ProcessPurchase and OnPurchaseFailed hide
 * the indicator and pass true or false to that callback, so purchaseItem needs OnInitialized to
 * have run first.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPUtil : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awoken instance.
    /// </summary>
    public static IAPUtil instance;    
    
    public delegate void OkResultAction(bool result);
    
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private bool m_PurchaseInProgress;
        
    /// <summary>
    /// Stays null until OnInitialized fills it, and getProductLocalizedString checks for that.
    /// </summary>
    public Product [] products;
    
    int m_SelectedItemIndex = -1;
    
    /// <summary>
    /// purchaseItem assigns this rather than adding to it, so only the latest action is kept; it is
    /// not cleared after it runs.
    /// </summary>
    event OkResultAction OnOkResultAction;

    /// <summary>
    /// Unity IAP calls this once the Initialize call in setup succeeds.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
         m_Controller = controller;

        // Apple specific
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        // Iterate over the products.
        Debug.Log("Available items:");

        // Caches the product array for getProductLocalizedString.
        products = controller.products.all;

        
        string title = "";

        // Only products that are available to purchase are added; each adds its eight fields
        // joined with " - ", and nothing separates one product from the next.
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                title += string.Join(" - ",
                new[]
                {
                    item.metadata.localizedTitle,
                    item.metadata.localizedDescription,
                    item.metadata.isoCurrencyCode,
                    item.metadata.localizedPrice.ToString(),
                    item.metadata.localizedPriceString,
                    item.transactionID,
                    item.receipt,
                    item.definition.id
                });
            }
        }
        // Stays -1 when the store returns no products.
        if (m_Controller.products.all.Length> 0) {
            m_SelectedItemIndex = 0;
        }
        for (int n = 0; n < m_Controller.products.all.Length; n++)
        {
            Product item = m_Controller.products.all[n];
            string text = string.Format("{0} - {1}", item.metadata.localizedTitle, item.metadata.localizedPriceString);
        }

        // On Apple platforms we need to handle deferred purchases caused by Apple's Ask to Buy feature.
        // On non-Apple platforms this will have no effect; OnDeferred will never be called.
    }
    
    /// <summary>
    /// Looks up by definition id, such as "250chips", and returns the store's formatted price. It
    /// falls back to Lang.getText("BUY") before initialization or when no available product
    /// matches.
    /// </summary>
    public string getProductLocalizedString(string _productId) {
        Debug.Log(_productId); 
        if(products == null)
            return Lang.getText("BUY");
        foreach (var item in products) {
                if (item.availableToPurchase && item.definition.id == _productId) {
                    return item.metadata.localizedPriceString;
                }
            }
        return Lang.getText("BUY");
    }
    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }
    /// <summary>
    /// The callback gets true before anything is logged. Returning Complete tells Unity IAP that
    /// the consumable has been handled and the transaction is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        ActivityIndicator.instance().disappear();
        if(OnOkResultAction!=null)
            OnOkResultAction(true);
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);

        m_PurchaseInProgress = false;

        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// Mirrors ProcessPurchase: it hides the indicator, reports false and clears the in-progress
    /// flag.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        ActivityIndicator.instance().disappear();
        if(OnOkResultAction!=null)
            OnOkResultAction(false);
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        m_PurchaseInProgress = false;
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Only these three reasons get a specific message; any other reason logs just the line
        // above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }
    public void Awake()
    {
        // Keeps the object alive across scene loads, so store callbacks still have a receiver.
        DontDestroyOnLoad(this.gameObject);
        instance = this;
        setup();
        
    }
    
    public void setup() {
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        // Sets how the fake store presents purchase dialogs when it is in use.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module, new IPurchasingModule[0]);

        // we have to explicitly tell Microsoft IAP to use mocks - otherwise it attempts to talk to the real store
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;

        // The first argument is the definition id that purchaseItem and getProductLocalizedString
        // use. Both stores share the same store id.
        builder.AddProduct("100chips", ProductType.Consumable, new IDs()
        {
            { "com.evderel.yanik2.100chips", AppleAppStore.Name },
            { "com.evderel.yanik2.100chips", GooglePlay.Name },
        });
        builder.AddProduct("250chips", ProductType.Consumable, new IDs()
        {
            {"com.evderel.yanik2.250chips", AppleAppStore.Name },
            {"com.evderel.yanik2.250chips", GooglePlay.Name },
        });
        builder.AddProduct("500chips", ProductType.Consumable, new IDs()
        {
            { "com.evderel.yanik2.500chips", AppleAppStore.Name },
            { "com.evderel.yanik2.500chips", GooglePlay.Name },
        });
        builder.AddProduct("1000chips", ProductType.Consumable, new IDs()
        {
            { "com.evderel.yanik2.1000chips", AppleAppStore.Name },
            { "com.evderel.yanik2.1000chips", GooglePlay.Name },
        });
        builder.AddProduct("2500chips", ProductType.Consumable, new IDs()
        {
            { "com.evderel.yanik2.2500chips", AppleAppStore.Name },
            { "com.evderel.yanik2.2500chips", GooglePlay.Name },
        });
        builder.AddProduct("5000chips", ProductType.Consumable, new IDs()
        {
            { "com.evderel.yanik2.5000chips", AppleAppStore.Name },
            { "com.evderel.yanik2.5000chips", GooglePlay.Name },
        });
        builder.AddProduct("10000chips", ProductType.Consumable, new IDs()
        {
            { "com.evderel.yanik2.10000chips", AppleAppStore.Name },
            { "com.evderel.yanik2.10000chips", GooglePlay.Name },
        });
        builder.AddProduct("25000chips", ProductType.Consumable, new IDs()
        {
            { "com.evderel.yanik2.25000chips", AppleAppStore.Name },
            { "com.evderel.yanik2.25000chips", GooglePlay.Name },
        });
        
        // Initialization does not finish here; the result arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    
    /// <summary>
    /// id must be a definition id from setup, for example "1000chips". m_Controller must already be
    /// set by OnInitialized.
    /// </summary>
    public void purchaseItem(string id,OkResultAction _action) {
        ActivityIndicator.instance().show();
        m_Controller.InitiatePurchase(id);
        OnOkResultAction = _action;
    }
    
}
