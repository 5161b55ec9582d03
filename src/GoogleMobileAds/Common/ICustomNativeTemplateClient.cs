using System.Collections.Generic;

namespace GoogleMobileAds.Common {
  /// <summary>
  /// Images come back as raw bytes, so the caller has to turn them into a texture itself.
  /// </summary>
  public interface ICustomNativeTemplateClient {

    // Returns the template ID.
    string GetTemplateId();

    // Returns the image for the given key as a byte[]
    byte[] GetImageByteArray(string key);

    // Returns the list of assets in this ad.
    List<string> GetAvailableAssetNames();

    // Returns the string value of the given ID.
    string GetText(string key);

    // Performs a click for the appropriate asset.
    void PerformClick(string assetName);

    // Records an impression.
    void RecordImpression();
  }
}
