namespace Brarario.Unity.Camera {
    /// <summary> Some light types may use a cookie, in which case lighting should switch to shadow maps instead of cascaded shadows for higher quality.  </summary>
    public interface ILightCookieChecker {
        /// <summary> Returns whether this light is using a cookie, so we can switch from cascade shadows to shadow maps for higher quality. </summary>
        bool IsUsingCookie { get; }
    }
}
