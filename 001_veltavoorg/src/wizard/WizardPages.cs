/*
 * The ordered pages of a Wizard. Dispose disposes every page still held, then empties the list.
 */
using System;
using System.Collections;

namespace _veltavo.org.wizard
{
	public class WizardPages : IDisposable
	{
		private ArrayList _pages = new ArrayList();

		public void Add(WizardPage page)
		{
			_pages.Add(page);
		}

		public void Clear()
		{
			_pages.Clear();
		}

		public int Count
		{
			get { return _pages.Count; }
		}

		public WizardPage this[int index]
		{
			get { return (WizardPage)_pages[index]; }
		}

		public void Dispose()
		{
			foreach(WizardPage page in _pages)
			{
				page.Dispose();
			}
			_pages.Clear();
		}
	}
}
