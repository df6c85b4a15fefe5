/*
 * Contract for showing a short toast message to the user.
 */
using System.Collections.Generic;

namespace Gardaria.Core
{
    public interface IBaseNotifier
    {
        void ShowToast(string message);
    }
}
