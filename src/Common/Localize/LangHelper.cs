/*
 * Looks up a localized string by key, and falls back to the key itself when the resources or the
 * key are missing.
 */
using DaliGatewayConfiguration.Models.ViewModel;

namespace DaliGatewayConfiguration.Common;

public static class LangHelper
{
    public static string Lang(string key)
    {
        if (GlobalDataViewModel.Instance?.LanguageResources == null) return key;
        return GlobalDataViewModel.Instance.LanguageResources.Contains(key) ? GlobalDataViewModel.Instance.LanguageResources[key]?.ToString() : key;
    }
}
