/*
 * Answer to a yes/no/cancel question; Yes is the zero default.
 */
using System.Windows;

namespace SwitcherControl
{
	public enum MessageBoxQuestionResult { Yes, No, Cancel };
}
