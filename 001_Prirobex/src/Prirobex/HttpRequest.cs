/*
 * Holds the state of one HTTP request: an error text and flags for opening an error dialog and for
 * retrying. The HTTPS subclass adds connected and complete flags and a fingerprint string. Reset
 * clears the base fields, and clears the subclass fields through OnReset only when asked to.
 */
namespace Prirobex
{
/// <summary>
/// HTTP通信にパラメータ情報.
/// </summary>
public class HttpRequestProperty
{
    public bool openErrorDialog_ = false;
    public bool requestRetry_ = false;
    public string error_ = string.Empty;

    public HttpRequestProperty()
    {
        // Reset is called with its default of false, so OnReset does not run here and the subclass
        // fields start from their own initializers.
        Reset();
    }

    /// <summary>
    /// 継承先用のリセット.
    /// </summary>
    protected virtual void OnReset()
    {
    }

    /// <summary>
    /// 内容のリセット.
    /// </summary>
    /// <param name="callToOnReset">継承先のリセットを実行するか</param>
    public void Reset(bool callToOnReset = false)
    {
        error_ = string.Empty;
        openErrorDialog_ = false;
        requestRetry_ = false;
        // Pass true to clear the derived state as well, for example the HTTPS fingerprint and
        // flags.
        if (callToOnReset)
        {
            OnReset();
        }
    }
}

/// <summary>
/// HTTPS通信にパラメータ情報.
/// </summary>
public class HttpsRequestProperty : HttpRequestProperty
{
    public bool connected_ = false;
    public bool complete_ = false;
    public string fingerPrint_ = string.Empty;

    public HttpsRequestProperty() : base()
    {
    }

    /// <summary>
    /// 継承先用のリセット.
    /// </summary>
    protected override void OnReset()
    {
        fingerPrint_ = string.Empty;
        connected_ = false;
        complete_ = false;
    }
}
}
