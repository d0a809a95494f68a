/*
 * Plain data for a whiteboard document: a named model holding an ordered list of pages. Each page
 * has its sort key, source file, rotation and ink strokes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Ink;

namespace TeldaRia.App.WhiteBoard
{
    public class WhiteBoardModel
    {
        /// <summary>
        /// Each new model gets a fresh 32-character hex GUID without hyphens, unless a name is
        /// assigned.
        /// </summary>
        public string Name { get; set; } = Guid.NewGuid().ToString("N");

        public List<WhiteBoardPage> Pages { get; set; } = new List<WhiteBoardPage>();
    }
    
    public class WhiteBoardPage
    {
        public int Sort
        {
            get;
            set;
        }
        public string FileName
        {
            get;
            set;
        }
        public int Angle { get; set; } = 0;
        /// <summary>
        /// Each page starts with its own empty stroke collection, so pages never share ink.
        /// </summary>
        public StrokeCollection Strokes { get; set; } = new StrokeCollection();
    }
}
