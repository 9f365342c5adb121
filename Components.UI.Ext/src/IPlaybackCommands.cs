/*
 * Declares clip playback commands: render a clip at an angle, seek by index, recue, loop, play and
 * stop.
 */
using Components.UI.DDR.Models;

namespace Components.UI.Ext
{
    public interface IPlaybackCommands
    {
        void do_render(ClipModel clip, int angle);
        void do_seek(int index);
        void do_recue();
        void do_loop(bool b_loop);
        void do_play();
        void do_stop();
    }
}
