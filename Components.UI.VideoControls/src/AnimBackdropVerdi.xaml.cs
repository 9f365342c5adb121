/*
 * Builds and runs a decorative backdrop animation: for every Path found inside the Canvases under
 * BGGrid it adds a glowing 25-pixel ellipse that travels along that path forever while fading in
 * and out. InitializeBackgroundAnimations does the one-time setup, pairing each path with its
 * ellipse by index and filling two storyboards, one that moves the ellipses and one that drives
 * their opacity. StartBackgroundAnimations initializes on demand and begins both storyboards as
 * controllable, so StopBackgroundAnimations can stop them later. ChangeColors animates the shared
 * path brush resource to a new colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Components.UI.Controls;

namespace Components.UI.VideoControls
{
    /// <summary>
    /// Interaction logic for AnimBackdropVerdi.xaml
    /// </summary>
    public partial class AnimBackdropVerdi : UserControl
    {
        #region private fields / properties
        private RadialGradientBrush flareBrush;
        private int goneThru = 0;
        private System.Windows.Media.Animation.ColorAnimation ColorChange;
        private System.Windows.Media.SolidColorBrush PathBrush;
        /// <summary>
        /// Paths collected during initialization; index i here matches ellipse i and animation i
        /// built in the same method, so the lists must grow together.
        /// </summary>
        private List<Path> PathList = new List<Path>();
        private System.Windows.Media.Animation.Storyboard pathStoryboard;
        private System.Windows.Media.Animation.Storyboard opacityStoryboard;
        /// <summary>
        /// Guards InitializeBackgroundAnimations so paths are collected, ellipses added and names
        /// registered only once.
        /// </summary>
        private bool _AreAnimationsInitialized = false;
        #endregion

        public AnimBackdropVerdi()
        {
            InitializeComponent();
        }

        private void mouseTime_Tick(object sender, EventArgs e)
        {
            Point mPos = Mouse.GetPosition(this);
        }
        private void AnimTime_Tick(object sender, EventArgs e)
        {
            goneThru += 1;
        }

        #region public methods
        public void InitializeBackgroundAnimations()
        {
            if (_AreAnimationsInitialized == true)
            {
                return;
            }

            // PathBrush is the resource whose Color ChangeColors animates; TryFindResource returns
            // null when it is missing, whereas FindResource on the next lines throws.
            PathBrush = (SolidColorBrush)TryFindResource("PathColor");
            int n = 0;
            flareBrush = FindResource("FlareWhite") as RadialGradientBrush;
            List<Ellipse> moveGrid = new List<Ellipse>();
            List<PathGeometry> pGeo = new List<PathGeometry>();
            List<MatrixTransform> Transforms = new List<MatrixTransform>();
            List<System.Windows.Media.Animation.MatrixAnimationUsingPath> mAnims = new List<System.Windows.Media.Animation.MatrixAnimationUsingPath>();
            List<System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames> oAnims = new List<System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames>();
            List<Path> UpperLeftPaths = new List<Path>();

            // Seeded from today's date, so hidden ellipses, start delays, durations and brightness
            // come out the same for every run on the same day.
            Random rand = new Random((int)DateTime.Today.Ticks);

            RadialGradientBrush TealGrad = new RadialGradientBrush(Colors.White, Colors.Black);

            // Paths are gathered one canvas at a time so that each ellipse is added to the same
            // canvas as the path it follows.
            foreach (Canvas cv in ControlsHelper.FindAllChildren<Canvas>(BGGrid))
            {
                UpperLeftPaths.AddRange(ControlsHelper.FindAllChildren<Path>(cv));

                foreach (Path p in UpperLeftPaths)
                {
                    p.StrokeThickness = 1;
                    // Longer paths are drawn more opaque: a path 1000 units long gives 1000 / 2500
                    // + 0.3 = 0.7, and a very short one gives about 0.3.
                    p.Opacity = LengthOfPathGeometry(p, 1000.0) / 2500.0 + .3;
                    PathList.Add(p);

                    // The name, Ee_ plus a running counter, becomes the base of the name
                    // registered for this ellipse's transform further down.
                    Ellipse e = new Ellipse { Fill = flareBrush, Margin = new Thickness(-1e6), Name = "Ee_" + n++.ToString() };
                    cv.Children.Add(e);
                    e.Width = 25;
                    e.Height = 25;
                    e.Opacity = 0;

                    // About half the ellipses are hidden at random; they still get animations, so
                    // the index pairing with PathList holds.
                    if (rand.NextDouble() > .5)
                        e.Visibility = Visibility.Collapsed;

                    moveGrid.Add(e);
                }
                // Cleared so the next canvas does not reprocess, and add again, the paths of the
                // previous one.
                UpperLeftPaths.RemoveRange(0, UpperLeftPaths.Count);
            }

            pathStoryboard = new Storyboard();
            opacityStoryboard = new Storyboard();

            for (int i = 0; i < PathList.Count; i++)
            {
                pGeo.Add(PathList[i].Data.GetFlattenedPathGeometry());
                pGeo[i].Freeze();

                // Recreated on every pass, so the instance left after the loop is the one
                // ChangeColors uses; with no paths it is never set.
                ColorChange = new ColorAnimation();
                ColorChange.Duration = new Duration(TimeSpan.FromSeconds(1.0));

                Transforms.Add(new MatrixTransform());
                moveGrid[i].RenderTransform = Transforms[i];
                string lname = moveGrid[i].Name + "_E";
                // RegisterName throws on a duplicate name, so any existing registration under this
                // name is removed first.
                if (FindName(lname) != null)
                    UnregisterName(lname);
                // The movement animation finds this transform through the registered name when the
                // storyboard is begun with this control as its scope.
                RegisterName(lname, Transforms[i]);

                mAnims.Add(new System.Windows.Media.Animation.MatrixAnimationUsingPath());
                mAnims[i].PathGeometry = pGeo[i];
                // Each ellipse starts after a random 0 to 4 second delay and takes 2 to 5 seconds
                // per trip along its path.
                mAnims[i].BeginTime = TimeSpan.FromSeconds(rand.NextDouble() * 4);
                mAnims[i].Duration = (Duration)TimeSpan.FromSeconds(rand.NextDouble() * 3 + 2);
                mAnims[i].RepeatBehavior = RepeatBehavior.Forever;
                mAnims[i].DoesRotateWithTangent = false;

                Storyboard.SetTargetName(mAnims[i], moveGrid[i].Name + "_E");
                Storyboard.SetTargetProperty(mAnims[i], new PropertyPath(MatrixTransform.MatrixProperty));

                oAnims.Add(new System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames());
                // Same duration and start as the movement, so each fade cycle lines up with one
                // trip along the path.
                oAnims[i].Duration = mAnims[i].Duration;
                oAnims[i].BeginTime = mAnims[i].BeginTime;

                // Peak opacity stays below 0.2; with a 4 second trip the ellipse fades in over the
                // first second, holds until second 3 and fades out by second 4.
                double dim = rand.NextDouble() * .2;
                oAnims[i].KeyFrames.Add(new System.Windows.Media.Animation.EasingDoubleKeyFrame(0, KeyTime.FromPercent(0)));
                oAnims[i].KeyFrames.Add(new System.Windows.Media.Animation.EasingDoubleKeyFrame(dim, KeyTime.FromPercent(.25)));
                oAnims[i].KeyFrames.Add(new System.Windows.Media.Animation.EasingDoubleKeyFrame(dim, KeyTime.FromPercent(.75)));
                oAnims[i].KeyFrames.Add(new System.Windows.Media.Animation.EasingDoubleKeyFrame(0, KeyTime.FromPercent(1)));
                oAnims[i].RepeatBehavior = RepeatBehavior.Forever;

                Storyboard.SetTarget(oAnims[i], moveGrid[i]);
                Storyboard.SetTargetProperty(oAnims[i], new PropertyPath("Opacity"));

                pathStoryboard.Children.Add(mAnims[i]);
                opacityStoryboard.Children.Add(oAnims[i]);
            }
            _AreAnimationsInitialized = true;
        }

        public void StartBackgroundAnimations()
        {
            if (_AreAnimationsInitialized == false)
            {
                InitializeBackgroundAnimations();
            }
            // The second argument makes both storyboards controllable, which the Stop calls in
            // StopBackgroundAnimations require.
            opacityStoryboard.Begin(this, true);
            pathStoryboard.Begin(this, true);
        }
        public void StopBackgroundAnimations()
        {
            // The storyboards exist only after initialization, so stopping before any start does
            // nothing.
            if (pathStoryboard == null || opacityStoryboard == null)
                return;
            pathStoryboard.Stop(this);
            opacityStoryboard.Stop(this);
        }

        /// <summary>
        /// Fades the PathColor brush, and so every path drawn with it, to the new colour over one
        /// second. Needs a finished initialization with at least one path so that ColorChange has
        /// been created.
        /// </summary>
        public void ChangeColors(SolidColorBrush toBrush)
        {
            ColorChange.To = toBrush.Color;
            PathBrush.BeginAnimation(SolidColorBrush.ColorProperty, ColorChange);
        }
        #endregion

        #region static

        /// <summary>
        /// Approximates the length by sampling points evenly by fraction along the flattened
        /// geometry and adding up the straight distances between neighbours. A straight line from
        /// (0,0) to (30,40) gives 50 for any step count.
        /// </summary>
        public double LengthOfPathGeometry(Path path, double steps)
        {
            PathGeometry g = path.Data.GetFlattenedPathGeometry();
            Point p1, p2;
            Point tangent;

            double length = 0;

            g.GetPointAtFractionLength(0, out p2, out tangent); // The third parameter will return the tangent to the curve, but we don't need it

            for (double i = 1 / steps; i < 1; i += 1 / steps)
            {
                g.GetPointAtFractionLength(i, out p1, out tangent);
                length += Distance(p2, p1);
                p2 = p1;
            }
            // The last segment ends at fraction 1, covering whatever distance the floating-point
            // loop stopped short of.
            g.GetPointAtFractionLength(1, out p1, out tangent);
            length += Distance(p2, p1);

            return length;
        }

        /// <summary>
        /// Euclidean distance between two points; (0,0) to (3,4) gives 5.
        /// </summary>
        public static double Distance(Point p0, Point p1)
        {
            return Math.Sqrt(Math.Pow(p1.X - p0.X, 2) + Math.Pow(p1.Y - p0.Y, 2));
        }

        #endregion
    }
}
