using System.Collections.Generic;
using System.IO;

namespace DAXDemo
{
    /// <summary>
    /// One demo clip: its place in the list, its file and the sound profile it plays with.
    /// </summary>
    public class MediaItemInfo
    {
        public MediaItemInfo(int index, string name, string mediaFileFullPath, int profileValue)
        {
            Index = index;
            Name = name;
            MediaFileFullPath = mediaFileFullPath;
            ProfileValue = profileValue;
        }

        public int Index { get; }
        public string Name { get; }
        public string MediaFileFullPath { get; }

        /// <summary>
        /// The audio API's ActiveProfile while this clip plays.
        /// </summary>
        public int ProfileValue { get; }

        public bool IsMediaFileExist
        {
            get { return File.Exists(MediaFileFullPath); }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The eight demo clips, indexed 1 to 8, with their files in the given folder. Profiles:
        /// 1 movie, 2 music, 3 game, 4 voice.
        /// </summary>
        public static List<MediaItemInfo> GetAll(string folder)
        {
            return new List<MediaItemInfo>
            {
                new MediaItemInfo(1, "Action Movie", Path.Combine(folder, "ActionMovie.mp4"), 1),
                new MediaItemInfo(2, "Concert", Path.Combine(folder, "Concert.mp4"), 2),
                new MediaItemInfo(3, "Racing Game", Path.Combine(folder, "RacingGame.mp4"), 3),
                new MediaItemInfo(4, "Nature", Path.Combine(folder, "Nature.mp4"), 1),
                new MediaItemInfo(5, "Pop Music", Path.Combine(folder, "PopMusic.mp4"), 2),
                new MediaItemInfo(6, "Shooter Game", Path.Combine(folder, "ShooterGame.mp4"), 3),
                new MediaItemInfo(7, "Interview", Path.Combine(folder, "Interview.mp4"), 4),
                new MediaItemInfo(8, "Sports", Path.Combine(folder, "Sports.mp4"), 1),
            };
        }
    }
}
