/*
 * Drives CommonNavigator with plain UserControl views, made by a CommonCreator inside a Panel. The
 * first test walks the history back and forward. The second closes a view after the focus left it
 * without validation. Each SetActControl disposes the view it replaces and leaves a single control
 * in the container.
 */
using System.Windows.Forms;
using CommonUtils.Navigator;
using Xunit;

namespace Tests.CommonUtils
{
	public class NavigatorTests
	{
		public class ViewA : UserControl { }
		public class ViewB : UserControl { }
		public class ViewC : UserControl { }

		[Fact]
		public void HistoryGoesBackAndForwardAndDropsForwardOnNewView()
		{
			CommonNavigator nav = new CommonNavigator();
			nav.UseHistory = true;
			nav.AddCreator(typeof(UserControl), new CommonCreator());
			Panel container = new Panel();
			nav.SetContainer(container);
			CommonControlDef a = new CommonControlDef("A", 0, typeof(ViewA));
			CommonControlDef b = new CommonControlDef("B", 0, typeof(ViewB));

			nav.SetActControl(a);
			UserControl first = nav.ActUserControl;
			nav.SetActControl(b);
			Assert.True(first.IsDisposed);
			Assert.IsType<ViewB>(nav.ActUserControl);
			Assert.Single(container.Controls);

			// Prev returns A's state item and makes its ViewA the active control; a second Prev at
			// the start of the history gives null.
			CommonStateItem back = nav.Prev();
			Assert.Same(a, back.m_Def);
			Assert.IsType<ViewA>(back.m_UserControl);
			Assert.Same(nav.ActUserControl, back.m_UserControl);
			Assert.Null(nav.Prev());

			Assert.IsType<ViewB>(nav.Next().m_UserControl);
			nav.Prev();
			// Showing C after stepping back from B drops B from the forward history, so Next gives
			// null and Prev leads to A.
			nav.SetActControl(new CommonControlDef("C", 0, typeof(ViewC)));
			Assert.Null(nav.Next());
			Assert.IsType<ViewA>(nav.Prev().m_UserControl);
		}

		[Fact]
		public void ClosesAViewWhoseControlsLostTheFocusUnvalidated()
		{
			// Mono keeps the controls the focus left for one that causes no validation (the tool
			// strip) pending in the form; closing their view below a nested container ended in a
			// NullReferenceException in Mono's ContainerControl.RemoveFromValidationChain.
			CommonNavigator nav = new CommonNavigator();
			nav.AddCreator(typeof(UserControl), new CommonCreator());
			Form form = new Form();
			Panel container = new Panel { Parent = new UserControl { Parent = form } };
			ToolStrip toolStrip = new ToolStrip { Parent = form, CausesValidation = false };
			nav.SetContainer(container);
			nav.SetActControl(new CommonControlDef("A", 0, typeof(ViewA)));
			// The focus enters a TextBox inside view A, then moves to the tool strip, which causes
			// no validation.
			form.ActiveControl = new TextBox { Parent = nav.ActUserControl };
			form.ActiveControl = toolStrip;
			nav.SetActControl(new CommonControlDef("B", 0, typeof(ViewB)));
			Assert.IsType<ViewB>(nav.ActUserControl);
		}
	}
}
