/*
 * Runs in-app purchasing with Unity IAP: Start registers one non-consumable premium product and
 * seven consumable packs and starts initialization with this object as listener. When the store
 * reports back through OnInitialized, the controller and extensions go into static fields and each
 * price label is filled. The Buy methods then start purchases, and the store answers through
 * ProcessPurchase, which grants the matching reward, or OnPurchaseFailed, which shows an error
 * dialog. Until initialization succeeds, buying and restoring do nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the store connection outlives this component and is shared by every ShopManager;
    /// Start and InitializePurchasing skip setup once it is set.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.

    private static IExtensionProvider
        m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// These IDs are registered with AddProduct and matched against purchases in ProcessPurchase,
    /// so they have to equal the product IDs configured in the store.
    /// </summary>
    public static string PRODUCT_ID_PREMIUM = "premium";

    public static string PRODUCT_ID_SMALL_CRYSTALS_PACK = "smallcrystalspack";
    public static string PRODUCT_ID_MEDIUM_CRYSTALS_PACK = "mediumcrystalspack";
    public static string PRODUCT_ID_BIG_CRYSTALS_PACK = "bigcrystalspack";

    public static string PRODUCT_ID_RAINBOW_BLOCKS_PACK = "rainbowblockspack";
    public static string PRODUCT_ID_BIG_RAINBOW_BLOCKS_PACK = "bigrainbowblockspack";

    public static string PRODUCT_ID_RAINBOW_BLASTS_PACK = "rainbowblastspack";
    public static string PRODUCT_ID_BIG_RAINBOW_BLASTS_PACK = "bigrainbowblastspack";
    
    public TextMeshProUGUI smallCrystalsPrice;
    public TextMeshProUGUI mediumCrystalsPrice;
    public TextMeshProUGUI bigCrystalsPrice;
    public TextMeshProUGUI blocksPackPrice;
    public TextMeshProUGUI bigBlocksPackPrice;
    public TextMeshProUGUI blastsPackPrice;
    public TextMeshProUGUI bigBlastsPackPrice;
    public TextMeshProUGUI premiumPrice;

    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Guards against registering products twice; IsInitialized needs both the controller and
        // the extension provider.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(PRODUCT_ID_PREMIUM, ProductType.NonConsumable);
        builder.AddProduct(PRODUCT_ID_SMALL_CRYSTALS_PACK, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_MEDIUM_CRYSTALS_PACK, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_BIG_CRYSTALS_PACK, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_RAINBOW_BLOCKS_PACK, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_BIG_RAINBOW_BLOCKS_PACK, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_RAINBOW_BLASTS_PACK, ProductType.Consumable);
        builder.AddProduct(PRODUCT_ID_BIG_RAINBOW_BLASTS_PACK, ProductType.Consumable);
        // Asynchronous: the result arrives later through OnInitialized or OnInitializeFailed on
        // this object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    public void BuyPremium() {
        BuyProductID(PRODUCT_ID_PREMIUM);
    }

    public void BuySmallCrystals()
    {
        BuyProductID(PRODUCT_ID_SMALL_CRYSTALS_PACK);
    }
    
    public void BuyMediumCrystals()
    {
        BuyProductID(PRODUCT_ID_MEDIUM_CRYSTALS_PACK);
    }
    
    public void BuyBigCrystals()
    {
        BuyProductID(PRODUCT_ID_BIG_CRYSTALS_PACK);
    }
    
    public void BuyBlocksPack()
    {
        BuyProductID(PRODUCT_ID_RAINBOW_BLOCKS_PACK);
    }
    
    public void BuyBigBlocksPack()
    {
        BuyProductID(PRODUCT_ID_BIG_RAINBOW_BLOCKS_PACK);
    }
    
    public void BuyBlastsPack()
    {
        BuyProductID(PRODUCT_ID_RAINBOW_BLASTS_PACK);
    }
    
    public void BuyBigBlastsPack()
    {
        BuyProductID(PRODUCT_ID_BIG_RAINBOW_BLASTS_PACK);
    }

    /// <summary>
    /// Does nothing if the store is not ready, or if the ID is unknown or not purchasable;
    /// otherwise the outcome arrives through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
            }
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restore runs only on iPhone and macOS players, and its result callback is ignored;
        // restored products arrive through ProcessPurchase like new purchases.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions appleExtensions = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            appleExtensions.RestoreTransactions(
                (bool result) => { 
                });
        }
    }

    /// <summary>
    /// Each label gets the localized price and currency code, e.g. 0.99 and USD give "0.99 USD".
    /// Each product has its own try, so a missing product, where WithID returns null, or a missing
    /// label only drops that one label back to "Buy".
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        ProductMetadata productMetadata;
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_PREMIUM).metadata; 
            premiumPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            premiumPrice.text = "Buy";
        }
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_SMALL_CRYSTALS_PACK).metadata; 
            smallCrystalsPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            smallCrystalsPrice.text = "Buy";
        }
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_MEDIUM_CRYSTALS_PACK).metadata; 
            mediumCrystalsPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            mediumCrystalsPrice.text = "Buy";
        }
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_BIG_CRYSTALS_PACK).metadata; 
            bigCrystalsPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            bigCrystalsPrice.text = "Buy";
        }
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_RAINBOW_BLOCKS_PACK).metadata; 
            blocksPackPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            blocksPackPrice.text = "Buy";
        }
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_BIG_RAINBOW_BLOCKS_PACK).metadata; 
            bigBlocksPackPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            bigBlocksPackPrice.text = "Buy";
        }
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_RAINBOW_BLASTS_PACK).metadata; 
            blastsPackPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            blastsPackPrice.text = "Buy";
        }
        try
        {
            productMetadata = m_StoreController.products.WithID(PRODUCT_ID_BIG_RAINBOW_BLASTS_PACK).metadata; 
            bigBlastsPackPrice.text = productMetadata.localizedPrice + " " + productMetadata.isoCurrencyCode;
        }
        catch (Exception e)
        {
            bigBlastsPackPrice.text = "Buy";
        }
    }


    /// <summary>
    /// With nothing done here the static controller stays null, so Buy and Restore stay no-ops and
    /// the next Start tries to initialize again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// Premium sets the premium flags, hides the banner and adds 25000 through AddScores. Crystal
    /// packs add 10000, 50000 or 300000. Block packs add 3 or 15 time warps, and blast packs add 3
    /// or 15 rainbow blasts, each also scheduling its matching notice. An unrecognised product
    /// shows an error dialog.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (ProductIs(args, PRODUCT_ID_PREMIUM))
        {
            PlayerData.Instance().IsPremium = true;
            AdmobManager.Instance().PremiumEnabled = true;
            AdmobManager.Instance().ToggleBanner(false);
            PlayerData.Instance().AddScores(25000);
            ObjectiveMgr.Instance().ShowPurchasedCrystalsObjective(25000);
        }
        else if (ProductIs(args, PRODUCT_ID_SMALL_CRYSTALS_PACK))
        {
            PlayerData.Instance().AddScores(10000);
            ObjectiveMgr.Instance().ShowPurchasedCrystalsObjective(10000);
        }
        else if (ProductIs(args, PRODUCT_ID_MEDIUM_CRYSTALS_PACK))
        {
            PlayerData.Instance().AddScores(50000);
            ObjectiveMgr.Instance().ShowPurchasedCrystalsObjective(50000);
        }
        else if (ProductIs(args, PRODUCT_ID_BIG_CRYSTALS_PACK))
        {
            PlayerData.Instance().AddScores(300000);
            ObjectiveMgr.Instance().ShowPurchasedCrystalsObjective(300000);
        }
        else if (ProductIs(args, PRODUCT_ID_RAINBOW_BLOCKS_PACK))
        {
            PlayerData.Instance().AddTimeWarps(3);
            ObjectiveMgr.Instance().objectiveCompleteDialog.ScheduleTimeWarps(3);
        }
        else if (ProductIs(args, PRODUCT_ID_BIG_RAINBOW_BLOCKS_PACK))
        {
            PlayerData.Instance().AddTimeWarps(15);
            ObjectiveMgr.Instance().objectiveCompleteDialog.ScheduleTimeWarps(15);
        }
        else if (ProductIs(args, PRODUCT_ID_RAINBOW_BLASTS_PACK))
        {
            PlayerData.Instance().AddRainbowBlasts(3);
            ObjectiveMgr.Instance().objectiveCompleteDialog.SchedulePurchasedBlasts(3);
        }
        else if (ProductIs(args, PRODUCT_ID_BIG_RAINBOW_BLASTS_PACK))
        {
            PlayerData.Instance().AddRainbowBlasts(15);
            ObjectiveMgr.Instance().objectiveCompleteDialog.SchedulePurchasedBlasts(15);
        }
        else
        {
            GenericDialog dialog = DialogMgr.Instance().CreateGeneric();
            dialog.Title("Purchase Failed");
            dialog.Message("There was an error with your purchase.\nPlease try again in few minutes.");
            dialog.LeftButton("ok", () => { });
            dialog.RightButton("cancel", () => { });
            dialog.Show();
        }

        // Complete is returned for every product, unrecognised ones included, so the store treats
        // the transaction as finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Ordinal comparison: the ID must match exactly, including case.
    /// </summary>
    private bool ProductIs(PurchaseEventArgs args, string productID) {
        return string.Equals(args.purchasedProduct.definition.id, productID, StringComparison.Ordinal);
    }

    /// <summary>
    /// Shows the same dialog for every failure reason; the reason is not inspected and both buttons
    /// run empty callbacks.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        GenericDialog dialog = DialogMgr.Instance().CreateGeneric();
        dialog.Title("Purchase Failed");
        dialog.Message("Your purchase was not completed.\nPlease try again in few minutes.");
        dialog.LeftButton("ok", () => { });
        dialog.RightButton("cancel", () => { });
        dialog.Show();
    }
}
