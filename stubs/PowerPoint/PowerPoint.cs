// Stand-in for TeldaRia.Office.PowerPoint, the wrapper through which 036 drives the running
// PowerPoint (or WPS) slideshow over COM; these machines have no PowerPoint. The slideshow it
// attaches to has POWERPOINT_SLIDES slides (unset or 0: no slideshow is running). Paging raises
// PageChanged with the new slide as PowerPoint's SlideShowNextSlide does, and moving on from the
// last slide ends the show (SlideShowEnd).
using System;

namespace TeldaRia.Office.PowerPoint
{
    public interface IPowerPoint : IDisposable
    {
        event Action<int> PageChanged;

        event Action SlideShowEnd;

        bool IsGetPptObjectCompleted { get; }

        int CurrentPage { get; }

        int PageCount { get; }

        void InitActiveObject();

        void GotoPage(int page);

        void Next();

        void Previous();
    }

    public class PowerPointClass : IPowerPoint
    {
        public event Action<int> PageChanged;

        public event Action SlideShowEnd;

        public bool IsGetPptObjectCompleted { get; private set; }

        public int CurrentPage { get; private set; }

        public int PageCount { get; private set; }

        public void InitActiveObject()
        {
            int.TryParse(Environment.GetEnvironmentVariable("POWERPOINT_SLIDES"), out var slides);
            PageCount = Math.Max(0, slides);
            CurrentPage = PageCount > 0 ? 1 : 0;
            IsGetPptObjectCompleted = PageCount > 0;
        }

        public void GotoPage(int page)
        {
            if (!IsGetPptObjectCompleted || page < 1 || page > PageCount) return;
            CurrentPage = page;
            PageChanged?.Invoke(page);
        }

        public void Next()
        {
            if (IsGetPptObjectCompleted && CurrentPage == PageCount) SlideShowEnd?.Invoke();
            else GotoPage(CurrentPage + 1);
        }

        public void Previous()
        {
            GotoPage(CurrentPage - 1);
        }

        public void Dispose()
        {
            IsGetPptObjectCompleted = false;
        }
    }
}
