/*
 * Declares application lifecycle calls, plus events raised before initialization and before exit.
 */
using System;
namespace TeldaRia.Core.Interface
{
    public interface IApp
    {
        event Action BeforeExit;
        event Action BeforeInit;

        void Init();
        void Start();
        void LoginOut();
        void Exit();
    }
}
