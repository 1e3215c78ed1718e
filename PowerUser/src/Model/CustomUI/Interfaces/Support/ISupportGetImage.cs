/*
 * Exposes the image-name callback that ControlBase implements.
 */
using System;

namespace PowerUser.Model.CustomUI.Interfaces.Support
{
    public interface ISupportGetImage
    {
        Func<string> GetImage { get; }
    }
}
