// Stand-in for the AxWMPLib interop assembly (the Windows Media Player ActiveX control). The player is
// a renderer that can't be had here: this plain Forms Control, which a WindowsFormsHost can hold, keeps
// what it is given and plays nothing, so its events are declared but never raised.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public class _WMPOCXEvents_PlayStateChangeEvent
    {
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class AxWindowsMediaPlayer : Control
    {
#pragma warning disable 0067
        public event EventHandler StatusChange;
        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
#pragma warning restore 0067

        public string uiMode { get; set; }
        public string URL { get; set; }
        public bool isOnline { get; } = false;
        public string status { get; } = "";
        public WMPPlayState playState { get; } = WMPPlayState.wmppsUndefined;
        public WMPOpenState openState { get; } = WMPOpenState.wmposUndefined;
        public IWMPPlaylist currentPlaylist { get; set; } = new Playlist();
        public IWMPMedia currentMedia { get; } = new Media();
        public IWMPControls Ctlcontrols { get; } = new PlayerControls();
        public IWMPSettings settings { get; } = new PlayerSettings();

        public IWMPPlaylist newPlaylist(string bstrName, string bstrURL)
        {
            return new Playlist();
        }

        public IWMPMedia newMedia(string bstrURL)
        {
            return new Media();
        }

        private class PlayerSettings : IWMPSettings
        {
            public int volume { get; set; }
            public bool mute { get; set; }
        }

        private class Media : IWMPMedia
        {
            public double duration { get { return 0.0; } }
            public string durationString { get { return "00:00"; } }
        }

        private class Playlist : IWMPPlaylist
        {
            private readonly List<IWMPMedia> items = new List<IWMPMedia>();

            public void clear()
            {
                items.Clear();
            }

            public void appendItem(IWMPMedia pIWMPMedia)
            {
                items.Add(pIWMPMedia);
            }
        }

        private class PlayerControls : IWMPControls
        {
            public void play() { }
            public void pause() { }
            public void stop() { }
            public double currentPosition { get; set; }
            public string currentPositionString { get { return "00:00"; } }
        }
    }
}
