/*
 * Maps Unity IAP failure reasons and product IDs to user-facing messages in Russian or English,
 * picked by Settings.language: RU selects the Russian table and any other value the English one.
 * Each Russian table is parallel to its English one, entry for entry, so both must keep the same
 * order and length.
 */
using UnityEngine.Purchasing;

public static class StoreHelper
{
  private const string unknownThankTextRu = "Вы пожертвовали что-то непонятное... Но, всё равно, спасибо!";
  private const string unknownThankTextEn = "You donated something unknown... But thank You anyway!";
  /// <summary>
  /// Index equals the integer value of PurchaseFailureReason; the last entry doubles as the
  /// fallback for unmapped values.
  /// </summary>
  private static readonly string[] purchaseFailureReasonTextRu = new string[7]
  {
    "Система покупок недоступна. Возможно, опция отключена в настройках или системная библиотека, отвечающая за покупки, устарела.",
    "Приобретение было уже в процессе, когда новое приобретение было начато.",
    "Продукт не доступен для приобретения.",
    "Проверка сигнатуры продукта не удалась.",
    "Приобретение остановлено пользователем.",
    "Возникла проблема при осуществлении платежа.",
    "Произошла неизвестная ошибка."
  };
  private static readonly string[] purchaseFailureReasonTextEn = new string[7]
  {
    "The system purchasing feature is unavailable. Probably the purchasing feature is disabled in security settings or the system purchasing library is outdated.",
    "A purchase was already in progress when a new purchase was requested.",
    "The product is not available to purchase on the store.",
    "Signature validation of the purchase's receipt failed.",
    "Purchase canceled by user.",
    "There was a problem with the payment.",
    "Unknown purchase problem."
  };
  /// <summary>
  /// Indexed by the integer value of InitializationFailureReason, with no fallback entry.
  /// </summary>
  private static readonly string[] initializationFailureReasonTextRu = new string[3]
  {
    "Возможность покупок отключена в настройках устройства.",
    "Нет продуктов доступных для приобретения.",
    "Магазин не может распознать устройство."
  };
  private static readonly string[] initializationFailureReasonTextEn = new string[3]
  {
    "In App Purchases disabled in device settings.",
    "No products available for purchase.",
    "The store reported the app as unknown."
  };
  /// <summary>
  /// Indexed by the position Purchaser.GetProductIdx returns for a product ID.
  /// </summary>
  private static readonly string[] thankTextRu = new string[4]
  {
    "Вы пожертвовали картошку! Спасибо!",
    "Вы пожертвовали баночку бобов! Спасибо!",
    "Вы пожертвовали пиццу! Спасибо!",
    "Вы пожертвовали баночку икры! Спасибо!"
  };
  private static readonly string[] thankTextEn = new string[4]
  {
    "You donated a potato! Thank You!",
    "You donated a can of beans! Thank You!",
    "You donated a pizza! Thank You!",
    "You donated a can of caviar! Thank You!"
  };

  public static string GetText(PurchaseFailureReason reason)
  {
    int reasonIdx = (int) reason;
    // Out-of-range reasons fall back to the last entry, the unknown-problem text; for example a
    // value of 9 is clamped to 6.
    if (reasonIdx < 0 || reasonIdx >= StoreHelper.purchaseFailureReasonTextRu.Length)
      reasonIdx = StoreHelper.purchaseFailureReasonTextRu.Length - 1;
    if (Settings.language == LANGUAGE.RU)
      return StoreHelper.purchaseFailureReasonTextRu[reasonIdx];
    return StoreHelper.purchaseFailureReasonTextEn[reasonIdx];
  }

  public static string GetText(InitializationFailureReason reason)
  {
    // Unlike the purchase overload, the index is not clamped, so a reason of 3 or above throws
    // IndexOutOfRangeException.
    if (Settings.language == LANGUAGE.RU)
      return StoreHelper.initializationFailureReasonTextRu[(int) reason];
    return StoreHelper.initializationFailureReasonTextEn[(int) reason];
  }

  public static string GetTextByProductID(string productID)
  {
    int productIdx = Purchaser.GetProductIdx(productID);
    // Checks both tables, so a shorter one in either language still yields the unknown text rather
    // than an exception, as does a negative index.
    if (productIdx < 0 || productIdx >= StoreHelper.thankTextRu.Length || productIdx >= StoreHelper.thankTextEn.Length)
    {
      if (Settings.language == LANGUAGE.RU)
        return StoreHelper.unknownThankTextRu;
      return StoreHelper.unknownThankTextEn;
    }
    if (Settings.language == LANGUAGE.RU)
      return StoreHelper.thankTextRu[productIdx];
    return StoreHelper.thankTextEn[productIdx];
  }
}
