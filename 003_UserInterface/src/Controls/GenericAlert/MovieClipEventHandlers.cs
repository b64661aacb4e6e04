/*
 * PopUpAnswerHandler is a delegate that receives a sender and a PopUpAnswer from a generic alert
 * popup.
 */
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Controls.GenericAlert
{
	public delegate void PopUpAnswerHandler(object sender, PopUpAnswer args);
}
