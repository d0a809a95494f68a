/*
 * Declares a stroke tool client that sends action, color and size changes to the node and raises
 * events when those values change.
 */
using System;

namespace IRemoteControl
{
    public interface IStrokeControlClient
    {
        bool SetStrokeActionState2Node(StrokeActionEnum actionEnum);

        bool SetColorState2Node(string htmlColor);

        bool SetStrokeSize2Node(double width, double height);

        event Action<StrokeActionEnum> StrokeActionChanged;

        event Action<string> StrokeColorChanged;

        event Action<double?, double?> StrokeSizeChanged;
    }

    /// <summary>
    /// No explicit values, so forward=0, backward=1, clear=2.
    /// </summary>
    public enum StrokeActionEnum
    {
        forward,
        backward,
        clear
    }
}
