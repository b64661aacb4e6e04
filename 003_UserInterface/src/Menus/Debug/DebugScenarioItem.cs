using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
/* PROTECTED REGION END */
/// <summary>
/// Summary description for DebugScenarioItem.
/// </summary>
namespace UserInterface.Menus.Debug
{
    /// <summary>
    /// One scenario row: a title above a vertical list of mission buttons. It is filled by
    /// SkipProgression, not by itself.
    /// </summary>
    public class DebugScenarioItem : Sprite
    {
        /* PROTECTED REGION ID(usingStatement) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(staticVariable) START */

        /* PROTECTED REGION END */
        public ScenarioVO ScenarioVo;
        public TextBase tf_scenario;
        public ListBase list_missions;


        /* PROTECTED REGION ID(publicProperties) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(protected) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(private) START */
        /* PROTECTED REGION END */

        public DebugScenarioItem()
        {

            /* PROTECTED REGION ID(constructor) START */
            list_missions = new ListBase();
            list_missions.Name = "list_missions";
            list_missions.X = 0f;
            // The missions start below the 100-high title field.
            list_missions.Y = 100f;
            list_missions.CreateItemFunction = MissionsItemCreationHandler;
            AddChild(list_missions);
            tf_scenario = new TextBase();
            tf_scenario.Name = "tf_scenario";
            tf_scenario.X = 0f;
            tf_scenario.Y = 0f;
            tf_scenario.Width = 290f;
            tf_scenario.Height = 100f;
            tf_scenario.FontName = "Roboto";
            tf_scenario.FontSize = 30;
            tf_scenario.TextColor = 0xEAECF6;
            tf_scenario.Multiline = true;
            AddChild(tf_scenario);
            /* PROTECTED REGION END */
        }

        /* PROTECTED REGION ID(otherMethods) START */
        private Ixtarex.Engine.UI.Flash.Display.DisplayObject MissionsItemCreationHandler(int itemIndex, params object[] args)
        {
            // Each mission button is 240x50 and indented 25 from the title.
            var displayItem = new SkipProgressionItem(240, 50, 0xD36300)
            {
                Name = "item_" + itemIndex,
                X = 25,
            };
            // Buttons stack vertically with a 10 gap: item 3 sits at Y = 180.
            displayItem.Y = (displayItem.Height + 10) * itemIndex;
            return displayItem;
        }
        /* PROTECTED REGION END */
    }
}
