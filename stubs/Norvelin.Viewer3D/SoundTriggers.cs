// Stands in for the viewer's making of a sound stream's triggers: the trigger of each kind of the
// .sms file that the viewer plays.
using Norvelin.Formats.Msts;

namespace Norvelin.Viewer3D
{
    static class SoundTriggers
    {
        /// <summary>The trigger for the .sms data, or null for a kind the stand-in does not play.</summary>
        internal static NORVELINTrigger Make(SoundStream stream, Trigger trigger)
        {
            switch (trigger)
            {
                case Joint_Trigger_2 t: return new NORVELINJoint2AxleTrigger(stream, t);
                case Joint_Trigger_3 t: return new NORVELINJoint3AxleTrigger(stream, t);
                case Joint_Trigger_4 t: return new NORVELINJoint4AxleTrigger(stream, t);
                case Joint_Trigger_6 t: return new NORVELINJoint6AxleTrigger(stream, t);
                case Joint_Trigger_8 t: return new NORVELINJoint8AxleTrigger(stream, t);
                case Switch_Trigger_2 t: return new NORVELINSwitch2AxleTrigger(stream, t);
                case Switch_Trigger_3 t: return new NORVELINSwitch3AxleTrigger(stream, t);
                case Switch_Trigger_4 t: return new NORVELINSwitch4AxleTrigger(stream, t);
                case Switch_Trigger_6 t: return new NORVELINSwitch6AxleTrigger(stream, t);
                case Switch_Trigger_8 t: return new NORVELINSwitch8AxleTrigger(stream, t);
                case Xover_Trigger_2 t: return new NORVELINXover2AxleTrigger(stream, t);
                case Xover_Trigger_3 t: return new NORVELINXover3AxleTrigger(stream, t);
                case Xover_Trigger_4 t: return new NORVELINXover4AxleTrigger(stream, t);
                case Xover_Trigger_6 t: return new NORVELINXover6AxleTrigger(stream, t);
                case Xover_Trigger_8 t: return new NORVELINXover8AxleTrigger(stream, t);
                case Wind_Calm t: return new NORVELINWind_Beaufort_Calm(stream, t);
                case Wind_Light t: return new NORVELINWind_Beaufort_Light(stream, t);
                case Wind_Moderate t: return new NORVELINWind_Beaufort_Moderate(stream, t);
                case Wind_Gale t: return new NORVELINWind_Beaufort_Gale(stream, t);
                case Wind_Storm t: return new NORVELINWind_Beaufort_Storm(stream, t);
                case Wind_Gust t: return new NORVELINWind_Beaufort_Gust(stream, t);
                default: return null;
            }
        }
    }
}
