using System;

namespace mc7backup
{
    /// <summary>
    /// Shows how far a task has got as a percentage, redrawn in place after the text already on
    /// the line, for example "Restoring ...42%". The caller then writes "OK  " over it. Started
    /// from the snap-in (-snapin), which reads the output as text, nothing is drawn.
    /// </summary>
    class PrintPercent
    {
        bool _snapin;
        int _left;
        int _top;
        int _total;
        int _done;
        int _shown;

        public PrintPercent(bool snapin)
        {
            _snapin = snapin;
        }

        public void StoreCursorPosition(int total)
        {
            _total = total;
            _done = 0;
            _shown = -1;
            if (!_snapin)
            {
                _left = Console.CursorLeft;
                _top = Console.CursorTop;
            }
        }

        public void ProgressStep()
        {
            ++_done;
            // The line is redrawn only when the whole percentage rises.
            int percent = (int)((long)_done * 100 / _total);
            if (!_snapin && percent > _shown)
            {
                Console.SetCursorPosition(_left, _top);
                Console.Write("{0}%", percent);
                _shown = percent;
            }
        }

        public void RestoreCursorPosition()
        {
            if (!_snapin)
            {
                Console.SetCursorPosition(_left, _top);
            }
        }
    }
}
