using System;
using System.Collections.Generic;
using JalvaLia;
using System.Windows.Forms;

namespace PelneRen
{
    public class ReservedWordsItem
    {
        public string text;
        public string functionText;
        public string title;
        public string note;

        /// <summary>
        /// A functionText holding a line break is left out of the display string.
        /// </summary>
        public override string ToString()
        {
            if (functionText.IndexOf('\n') >= 0)
            {
                return text;
            }
            return text + functionText;
        }
    }

	/// <summary>
	/// Kept sorted by text with the ordinal-independent string CompareTo, which getIndexByText's
	/// binary search needs; the comparisons must stay the same.
	/// </summary>
	public class ReservedWords2 : List<ReservedWordsItem> {
	    public class Comp: IComparer<ReservedWordsItem> {
	        public int Compare(ReservedWordsItem a, ReservedWordsItem b) {
	            return a.text.CompareTo(b.text);
	        }
	    }

        /// <summary>
        /// Binary search over the half-open range [startIndex, stopIndex); returns the index, or -1
        /// when absent.
        /// </summary>
        public int getIndexByText(string value) {
	        int startIndex = 0;
	        int stopIndex = Count;
	        while (startIndex < stopIndex) {
                int p = (startIndex + stopIndex) / 2;
	            int c = value.CompareTo(this[p].text);
		        if (c > 0) {
		            startIndex = p + 1;
		        }
		        else if (c < 0) {
		            stopIndex = p;
		        }
		        else {
		            return p;
		        }
	        }
	        return -1;
	    }

        public bool contains(string value) {
        return reservedWords.contains(value);
        }

	    public ReservedWords reservedWords = new ReservedWords();


	    /// <summary>
	    /// A duplicate text is not added again but is still passed to reservedWords. Sorting after
	    /// each Add keeps the binary search valid.
	    /// </summary>
	    public void addClass(string text, string functionText = "", string title = "", string note = "") {
	        if (this.getIndexByText(text) < 0) {
	            ReservedWordsItem rwi = new ReservedWordsItem();
	            rwi.text = text;
                rwi.functionText = functionText;
	            rwi.title = title;
	            rwi.note = note;
	            this.Add(rwi);

                this.Sort(new Comp());
	        }
	        reservedWords.addClass(text);
	    }

	    public bool isProperty(string value) {
        return reservedWords.isProperty(value);
        }

	    public bool addOnce(string value) {
        return reservedWords.addOnce(value);
        }

    }

    /// <summary>
    /// Sorted word list; contains and isProperty use a binary search, so Sort() must be called
    /// after the words are added.
    /// </summary>
    public class ReservedWords : List<string> {
        public void addClass(string text) {
            Add(text);
        }

        public bool contains(string value) {
            return BinarySearch(value) >= 0;
        }

        /// <summary>
        /// True when the word, or a tail of it after a '.', is in the list: "div.style.left"
        /// finds "style.left", "s.length" finds "length".
        /// </summary>
        public bool isProperty(string value) {
            while (!contains(value)) {
                int i = value.IndexOf('.');
                if (i < 0) return false;
                value = value.Substring(i + 1);
            }
            return true;
        }

        /// <summary>
        /// Adds the word when absent and keeps the list sorted; returns whether it added.
        /// </summary>
        public bool addOnce(string value) {
            if (contains(value)) return false;
            Add(value);
            Sort();
            return true;
        }
    }
}
