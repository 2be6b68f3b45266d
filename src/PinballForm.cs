using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using SolriTo.Graphics;
using SolriTo.Graphics.Math;
using SolriTo.Graphics.Modeling;
using SolriTo.Graphics.SpatialIndex;
using SolriTo.Graphics.Rendering;
using SolriTo.Graphics.Rendering.OpenGl;
using SolriTo.PinballEngine;

namespace SolriTo.PinballDemo
{
	/// <summary>
	/// Fenêtre principale du jeu de pinball.
	/// </summary>
	public class PinballForm : Form
	{
		#region Constructeur

		public PinballForm()
		{
			// With UserPaint, Opaque and AllPaintingInWmPaint, Windows never erases the
			// background, so the GL frame is the only thing drawn and no flicker appears between
			// frames.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			// Window size and style are fixed before the device is created, because the device
			// reads the client rectangle and binds to this window.
			InitializeComponents();
			// The device must exist before StartMenu, which compiles meshes and sets a light
			// through it.
			CreateRenderDevice();

			// StartMenu sets m_menu to true, so the first Paint draws the menu and not the table.
			StartMenu();

			Show();
		}

		#endregion

		#region Membres privés

		// Activer le plein écran
		private const bool FULLSCREEN = true;
		// Résolution en X
		private const int RESOLUTION_X = 800;
		// Résolution en Y
		private const int RESOLUTION_Y = 600;
		// Bits par pixels
		private const int BPP = 32;
		// Style de la fenêtre
		private const int CS_VREDRAW = 0x0001;
		private const int CS_HREDRAW = 0x0002;
		private const int CS_OWNDC = 0x0020;
		// Chemins contenant les ressources
		private const string MODEL_PATH = @".\Models";
		private const string SOUND_PATH = @".\Sounds";
		private const string TEXTURE_PATH = @".\Textures";
		// Angle de la pente de la table de jeu (3,5 degrés en radians)
		private const float SLOPE_ANGLE = 0.061086524f;
		// Variables choisies empiriquement pour faire fonctionner le mapping d'environnement
		private const float ENV_MAP_OFFSET_X = 35.0f;
		private const float ENV_MAP_OFFSET_Y = -63.0f;
		private const float ENV_MAP_SCALE_X = 1.0f / 70.0f;
		private const float ENV_MAP_SCALE_Y = 1.0f / 109.0f;
		
		// Périphérique d'affichage
		private IRenderDevice m_device = null;
		// Moteur de jeu
		private Pinball m_pinball = null;
		// Modèles compilés et texture des modèles
		private Hashtable m_meshes = new Hashtable();
		// Objet pour les fonctions de hasard
		private Random m_random = new Random();
		// Activer le mode de debugging pour l'index spatial
		private bool m_showOctree = false;
		// Activer le mode de debugging pour les vélocités
		private bool m_showVelocities = false;
		// État du jeu (menu/en cours de jeu)
		private bool m_menu = true;
		// Objet représentant la scène du menu
		private Model m_menuAnimation = null;
		// Référence sur les flippers
		private Flipper m_flipperLeft = null;
		private Flipper m_flipperRight = null;
		// Référence sur le plunger
		private Plunger m_plunger = null;
		// Mode de la camera (0=proche, 1=loin, 2=FPS)
		private int m_cameraMode = 0;
		// Dernière position connu de la balle (pour la balladeuse de la caméra)
		private Vector m_lastPos = new Vector(0, 20, 0);
		// Compteur de performance (pour les FPS et l'animation propre du menu)
		private PerformanceCounter m_counter = new PerformanceCounter();
		// Nombre de balles restantes pour le tableau de jeu
		private int m_balls = 5;
		// Score du joueur
		private ulong m_score = 0;
		// Plus haut pointage
		private ulong m_highScore = 0;

		#endregion

		#region Méthodes privées

		/// <summary>
		/// Initialisation des composants de la fenêtre.
		/// </summary>
		private void InitializeComponents()
		{
			ClientSize = new Size(RESOLUTION_X, RESOLUTION_Y);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PinballForm";
			Text = "SolriTo Pinball";

			// In full screen the border is removed and the window is pinned at 0,0 above all
			// others so the 800x600 client area covers the display mode chosen by the device.
			if (FULLSCREEN)
			{
				FormBorderStyle = FormBorderStyle.None;
				StartPosition = FormStartPosition.Manual;
				Location = new Point(0, 0);
				TopMost = true;
				Cursor.Hide();
			}

			// Paint drives the whole game loop; no timer is used.
			Paint += new PaintEventHandler(PinballForm_Paint);
			KeyDown += new KeyEventHandler(PinballForm_KeyDown);
			KeyUp += new KeyEventHandler(PinballForm_KeyUp);
		}

		/// <summary>
		/// Paramètres de création de la fenêtre.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				// Each get builds new parameters, which the window handle is created from; CS_OWNDC
				// gives the window a private device context that the OpenGL context can keep for
				// its whole life.
				CreateParams createParams = base.CreateParams;
				createParams.ClassStyle |= CS_VREDRAW | CS_HREDRAW | CS_OWNDC;
				return createParams;
			}
		}

		/// <summary>
		/// Libération des ressources de la fenêtre.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only on an explicit dispose are the GL device and sounds freed; base.Dispose always
			// runs last so the window handle outlives the GL context.
			if (disposing)
			{
				FreeRenderDevice();
				SoundPlayer.GetInstance().FreeAllSounds();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Démarrer le menu du pinball.
		/// </summary>
		private void StartMenu()
		{
			// Charger le modèle pour le menu
			m_menuAnimation = Ms3dAsciiReader.GetInstance().ReadFile(Path.Combine(MODEL_PATH, "Menu.txt"));
			// Mettre à zéro le temps sur l'animation
			m_menuAnimation.AdvanceToTime(0);
			// Compiler les meshes de la scène
			foreach (Mesh mesh in m_menuAnimation.Meshes)
				m_meshes.Add(mesh, m_device.CompileMesh(mesh));
			// Mettre la lumière
			m_device.SetLight(0, new Vector(100, 100, 100), new float[] { 0f, 0f, 0f, 1f }, new float[] { 0.7f, 0.7f, 0.7f, 1f }, new float[] { 1.0f, 1f, 1f, 1f });
			// Charger les fichiers de musiques du menu
			SoundPlayer.GetInstance().LoadSound(Path.Combine(SOUND_PATH, "Intro.mp3"), "Intro");
			// Both tracks load now because StopMenu plays "Start" after the menu is gone, and
			// StopPinball frees every sound, so each return to the menu reloads them.
			SoundPlayer.GetInstance().LoadSound(Path.Combine(SOUND_PATH, "Start.mp3"), "Start");
			// Lire la musique d'introduction
			SoundPlayer.GetInstance().PlaySound("Intro", true);
			// Démarrer le compteur de performance
			m_counter.Resume();
			// Afficher le menu
			m_menu = true;
		}

		/// <summary>
		/// Arrêter le menu du pinball.
		/// </summary>
		private void StopMenu()
		{
			// Arrêter la méthode si le menu n'est pas en fonction
			if (!m_menu)
				return;
			// Arrêter le menu
			m_menu = false;
			// Arrêter les musiques
			SoundPlayer.GetInstance().StopAllSounds();
			// Lire la musique de démarrage
			SoundPlayer.GetInstance().PlaySound("Start");
			// Libérer les meshes du menu
			foreach (ICompiledMesh mesh in m_meshes.Values)
				m_device.FreeCompiledMesh(mesh);
			// Enlever l'éclairement des meshes du menu
			m_device.RemoveLight(0);
			// Supprimer les meshes du hastable
			m_meshes.Clear();
		}

		/// <summary>
		/// Démarre le moteur du pinball.
		/// </summary>
		private void StartPinball()
		{
            // A new engine is built on every game, so all items, sounds and event handlers below
            // are rebuilt each time; the previous engine is dropped in RedrawScene while the menu
            // shows.
            m_pinball = new Pinball();

			#region Chargement des meshes

			// Modèle de la table de jeu
			m_pinball.Model = Ms3dAsciiReader.GetInstance().ReadFile(Path.Combine(MODEL_PATH, "Pinball.txt"));

			// Bumpers de dessus
			m_pinball.Items.Add(new Bumper(
				m_pinball, "Bumper01", Path.Combine(MODEL_PATH, "Bumper.txt"), // Création du bumper
				new Vector(-3.164f, 20.7f, -8.003f), new Vector(SLOPE_ANGLE, 0, 0),	// Point d'origine + Angle de rotation
				null, 50, 3,				// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			// Top bumpers share one setup: null normal means a round bumper hit from any side,
			// force 50, table rebound 3, and a collision sphere of radius 2 offset 1.35 up and 0.8
			// forward.
			m_pinball.Items.Add(new Bumper(
				m_pinball, "Bumper02", Path.Combine(MODEL_PATH, "Bumper.txt"), // Création du bumper
				new Vector(11.171f, 20.7f, -4.583f), new Vector(SLOPE_ANGLE, 0, 0),	// Point d'origine + Angle de rotation
				null, 50, 3,				// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "Bumper03", Path.Combine(MODEL_PATH, "Bumper.txt"), // Création du bumper
				new Vector(1.213f, 19.8f, 7.084f), new Vector(SLOPE_ANGLE, 0, 0),	// Point d'origine + Angle de rotation
				null, 50, 3,				// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "Bumper04", Path.Combine(MODEL_PATH, "Bumper.txt"), // Création du bumper
				new Vector(-22.28f, 27.26f, -24.026f), new Vector(SLOPE_ANGLE, 0, 0),	// Point d'origine + Angle de rotation
				null, 50, 3,				// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "Bumper05", Path.Combine(MODEL_PATH, "Bumper.txt"), // Création du bumper
				new Vector(-10.595f, 27.93f, -34.732f), new Vector(SLOPE_ANGLE, 0, 0),	// Point d'origine + Angle de rotation
				null, 50, 3,				// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			// Bumpers de côtés
			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper01", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-29f, 21f, -12f), new Vector(SLOPE_ANGLE, 1.54f, 0),	// Point d'origine + Angle de rotation
				new Vector(1.0f, 0, 0), 50f, 2f,			// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			// Side bumpers carry a normal that matches their Y rotation, for example rotation 1.54
			// with normal (1, 0, 0) and rotation -1.54 with normal (-1, 0, 0); changing one
			// without the other makes the push point away from the visual face.
			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper02", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-29f, 20.9f, -8.5f), new Vector(SLOPE_ANGLE, 1.54f, 0),	// Point d'origine + Angle de rotation
				new Vector(1.0f, 0, 0), 50f, 2f,			// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper03", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-29f, 20.8f, -5f), new Vector(SLOPE_ANGLE, 1.54f, 0),	// Point d'origine + Angle de rotation
				new Vector(1.0f, 0, 0), 50f, 2f,			// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			// Rotation 0.43 pairs with normal (0.416, -0.025, 0.908), roughly sin and cos of that
			// angle, with a small Y part from the table slope.
			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper04", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-13.793f, 21.6f, -22.741f), new Vector(SLOPE_ANGLE, 0.43f, 0), // Point d'origine + Angle de rotation
				new Vector(0.416f, -0.025f, 0.908f), 50f, 2f,		// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper05", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-10.762f, 21.74f, -24.22f), new Vector(SLOPE_ANGLE, 0.43f, 0), // Point d'origine + Angle de rotation
				new Vector(0.416f, -0.025f, 0.908f), 50f, 2f,		// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper06", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-7.79f, 21.8f, -25.65f), new Vector(SLOPE_ANGLE, 0.43f, 0), // Point d'origine + Angle de rotation
				new Vector(0.416f, -0.025f, 0.908f), 50f, 2f,		// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper07", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(16.823f, 21.3f, -17.841f), new Vector(SLOPE_ANGLE, -0.79f, 0), // Point d'origine + Angle de rotation
				new Vector(-0.702f, -0.042f, 0.71f), 50f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper08", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(18.945f, 21.15f, -15.568f), new Vector(SLOPE_ANGLE, -0.79f, 0), // Point d'origine + Angle de rotation
				new Vector(-0.702f, -0.042f, 0.71f), 50f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper09", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(21.126f, 21f, -13.356f), new Vector(SLOPE_ANGLE, -0.79f, 0), // Point d'origine + Angle de rotation
				new Vector(-0.702f, -0.042f, 0.71f), 50f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 2));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper10", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(28.77f, 20.38f, -2.219f), new Vector(SLOPE_ANGLE, -1.54f, 0), // Point d'origine + Angle de rotation
				new Vector(-1.0f, -0f, 0), 50f, 2f,			// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper11", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(28.77f, 20.19f, 1.078f), new Vector(SLOPE_ANGLE, -1.54f, 0), // Point d'origine + Angle de rotation
				new Vector(-1.0f, -0f, 0), 50f, 2f,			// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper12", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(28.77f, 19.9f, 4.7f), new Vector(SLOPE_ANGLE, -1.54f, 0), // Point d'origine + Angle de rotation
				new Vector(-1.0f, -0f, 0), 50f, 2f,			// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 3));	// Position + Rayon de la sphère de collision

			// This lower group pushes harder, force 100, with a smaller collision sphere of 1.5.
			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper13", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-15.558f, 19.05f, 19.716f), new Vector(SLOPE_ANGLE, 2.2f, 0), // Point d'origine + Angle de rotation
				new Vector(0.928f, 0.056f, -0.366f), 100f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 1.5f));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper14", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-14.376f, 18.85f, 22.852f), new Vector(SLOPE_ANGLE, 2.2f, 0), // Point d'origine + Angle de rotation
				new Vector(0.928f, 0.056f, -0.366f), 100f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 1.5f));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper15", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(-13.058f, 18.66f, 26.08f), new Vector(SLOPE_ANGLE, 2.2f, 0), // Point d'origine + Angle de rotation
				new Vector(0.928f, 0.056f, -0.366f), 100f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 1.5f));	// Position + Rayon de la sphère de collision

			// The right side mirrors the left: X, the Y rotation and the X of the normal change
			// sign.
			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper16", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(15.558f, 19.05f, 19.716f), new Vector(SLOPE_ANGLE, -2.2f, 0), // Point d'origine + Angle de rotation
				new Vector(-0.928f, 0.056f, -0.366f), 100f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 1.5f));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper17", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(14.376f, 18.85f, 22.852f), new Vector(SLOPE_ANGLE, -2.2f, 0), // Point d'origine + Angle de rotation
				new Vector(-0.928f, 0.056f, -0.366f), 100f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 1.5f));	// Position + Rayon de la sphère de collision

			m_pinball.Items.Add(new Bumper(
				m_pinball, "SideBumper18", Path.Combine(MODEL_PATH, "SideBumper.txt"), // Création du bumper
				new Vector(13.058f, 18.66f, 26.08f), new Vector(SLOPE_ANGLE, -2.2f, 0), // Point d'origine + Angle de rotation
				new Vector(-0.928f, 0.056f, -0.366f), 100f, 2f,	// Normale + Force de rebondissement + Force de rebondissement de la table
				new Vector(0, 1.35f, 0.8f), 1.5f));	// Position + Rayon de la sphère de collision

			// Plunger
			m_pinball.Items.Add(
				new Plunger(
				m_pinball, "Plunger01", Path.Combine(MODEL_PATH, "Plunger.txt"),			// Création du plunger
				"Collision",																// Nom de la collision box
				new Vector(36f, 19.7f, 64f), new Vector(SLOPE_ANGLE, 0, 0))		// Point d'origine + Angle de rotation
				);

			// Flippers
			m_pinball.Items.Add(new Flipper(
				m_pinball, "Flipper01", Path.Combine(MODEL_PATH, "FlipperLeft.txt"),		// Création du flipper
				"Collision",																// Nom de la collision box
				150, new Vector(-9.553f, 18f, 40.427f), new Vector(SLOPE_ANGLE, 0, 0)));	// Point d'origine + Angle de rotation

			// Item names must stay unique and match the lookups by "Flipper01", "Flipper02" and
			// "Plunger01" below.
			m_pinball.Items.Add(new Flipper(
				m_pinball, "Flipper02", Path.Combine(MODEL_PATH, "FlipperRight.txt"),		// Création du flipper
				"Collision",																// Nom de la collision box
				150, new Vector(9.553f, 18f, 40.427f), new Vector(SLOPE_ANGLE, 0, 0)));	// Point d'origine + Angle de rotation

			// Bonus
			m_pinball.Items.Add(new SpawnPoint(
				m_pinball, "Spawn01", new Vector(36f, 19.7f, 38f), 3, Path.Combine(MODEL_PATH, "Ball.txt"), 1.35f // Création du spawn
				));

			// Two kill points side by side at Z 58 cover the drain between the flippers at Z
			// 40.427.
			m_pinball.Items.Add(new KillPoint(
				m_pinball, "Kill01", new Vector(-4f, 20f, 58f), 7));		// Création du point de mort
			m_pinball.Items.Add(new KillPoint(
				m_pinball, "Kill02", new Vector(4f, 20f, 58f), 7));		// Création du point de mort

			// Switches et lights
			m_pinball.Items.Add(new Light(m_pinball, "Light01", Path.Combine(MODEL_PATH, "Light.txt"), new Vector(22.525f, 20.58f, -3.129f), new Vector(SLOPE_ANGLE, -0.3f, 0), 1, 0.5f, true)); // Création du light
			// The last three values step 0.5, 0.25, 0 across each row of three lights.
			m_pinball.Items.Add(new Light(m_pinball, "Light02", Path.Combine(MODEL_PATH, "Light.txt"), new Vector(21.502f, 20.36f, 0.199f), new Vector(SLOPE_ANGLE, -0.3f, 0), 1, 0.25f, true)); // Création du light
			m_pinball.Items.Add(new Light(m_pinball, "Light03", Path.Combine(MODEL_PATH, "Light.txt"), new Vector(20.214f, 20.13f, 3.79f), new Vector(SLOPE_ANGLE, -0.3f, 0), 1, 0f, true)); // Création du light
			m_pinball.Items.Add(new Light(m_pinball, "Light04", Path.Combine(MODEL_PATH, "Light.txt"), new Vector(-20.908f, 21.4f, -17.662f), new Vector(SLOPE_ANGLE, 0.3f, 0), 1, 0.5f, true)); // Création du light
			m_pinball.Items.Add(new Light(m_pinball, "Light05", Path.Combine(MODEL_PATH, "Light.txt"), new Vector(-19.293f, 21.13f, -13.278f), new Vector(SLOPE_ANGLE, 0.3f, 0), 1, 0.25f, true)); // Création du light
			m_pinball.Items.Add(new Light(m_pinball, "Light06", Path.Combine(MODEL_PATH, "Light.txt"), new Vector(-17.639f, 20.85f, -8.778f), new Vector(SLOPE_ANGLE, 0.3f, 0), 1, 0f, true)); // Création du light
			m_pinball.Items.Add(new Switch(m_pinball, "Switch01", new Vector(2.5f, 23.34f, -28f), 1.5f)); // Création du switch
			m_pinball.Items.Add(new Switch(m_pinball, "Switch02", new Vector(7.5f, 23.34f, -28f), 1.5f)); // Création du switch
			m_pinball.Items.Add(new Switch(m_pinball, "Switch03", new Vector(12.5f, 23.34f, -28f), 1.5f)); // Création du switch

			// Kickers
			m_pinball.Items.Add(new Kicker(
				m_pinball, "Kicker01", 2, new Vector(-31.131f, 25f, -43.693f), 1,
				new Vector(0, 200, 0)											// Direction de la force
				));

			// Each kicker throws with a fixed force vector; Kicker01 throws straight up with 200.
			m_pinball.Items.Add(new Kicker(
				m_pinball, "Kicker02", 0, new Vector(27.018f, 24f, -33.001f), 2,
				new Vector(-100, 0, -50)											// Direction de la force
				));

			m_pinball.Items.Add(new Kicker(
				m_pinball, "Kicker03", 0, new Vector(24.827f, 22f, -8.82f), 1,
				new Vector(50, 0, -100)										// Direction de la force
				));

			// Obtenir les références sur les flippers et le plunger
			m_flipperLeft = m_pinball["Flipper01"] as Flipper;
			// Casts with "as" give null on a missing or renamed item, and the key handlers would
			// then fail on the first press.
			m_flipperRight = m_pinball["Flipper02"] as Flipper;
			m_plunger = m_pinball["Plunger01"] as Plunger;

			// Mettre certains meshes non collidables ==================================
			m_pinball.SetNonCollidableMeshes(new string[] { "WarpExt", "WarpRing" });

			#endregion

			#region Chargement des sons

			// Names given here are the keys used by PlaySound in the event handlers; a misspelled
			// key on either side breaks the link.
			SoundPlayer soundPlayer = SoundPlayer.GetInstance();
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Bumper1.mp3"), "Bumper1");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Bumper2.mp3"), "Bumper2");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Flipper1.mp3"), "Flipper1");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Flipper2.mp3"), "Flipper2");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Kill1.mp3"), "Kill1");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Kill2.mp3"), "Kill2");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Kill3.mp3"), "Kill3");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Plunger.mp3"), "Plunger");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Spawn.mp3"), "Spawn");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Special1.mp3"), "Special1");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Special2.mp3"), "Special2");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Special3.mp3"), "Special3");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Switch1.mp3"), "Switch1");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Switch2.mp3"), "Switch2");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Warp1.mp3"), "Warp1");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Warp2.mp3"), "Warp2");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Warp3.mp3"), "Warp3");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Warp4.mp3"), "Warp4");
			soundPlayer.LoadSound(Path.Combine(SOUND_PATH, "Bug.mp3"), "Bug");

			#endregion

			#region Assignation des évènements

			// Assigner les évènemnts des items
			foreach (PinballItem item in m_pinball.Items.Values)
			{
				// Handlers are attached only once per engine, since each game builds fresh items;
				// "is" tests are not exclusive, so an item of several types gets each matching
				// handler.
				if (item is Bumper)	
					(item as Bumper).Hit += new EventHandler(BumperHit);
				if (item is Plunger)
					(item as Plunger).Released += new EventHandler(PlungerReleased);
				if (item is Flipper)
					(item as Flipper).Pressed += new EventHandler(FlipperPressed);
				if (item is SpawnPoint)
					(item as SpawnPoint).Spawned += new EventHandler(SpawnPointSpawned);
				if (item is KillPoint)
					(item as KillPoint).Hit += new EventHandler(KillPointHit);
				if (item is Kicker)
					(item as Kicker).BallThrown += new EventHandler(KickerBallThrown);
				if (item is Switch)
					(item as Switch).Hit += new EventHandler(SwitchHit);
			}

			#endregion

			#region Compilation des meshes

			// Compiler les meshes pour accélerer l'affichage
			foreach (Mesh mesh in m_pinball.Model.Meshes)
				m_meshes.Add(mesh, m_device.CompileMesh(mesh));
			// Compiler les meshes des items dynamiques
			foreach (PinballItem item in m_pinball.Items.Values)
				if (item.Model != null)
					foreach(Mesh mesh in item.Model.Meshes)
						m_meshes.Add(mesh, m_device.CompileMesh(mesh));

			#endregion

			#region Autres actions
			
			// Mettre la lumière
            m_device.SetLight(0, new Vector(100, 100, 100), new float[] { 0f, 0f, 0f, 1f }, new float[] { 0.8f, 0.8f, 0.8f, 1f }, new float[] { 1.0f, 1f, 1f, 1f });
			// Mettre à jour le nombre de balles
			m_balls = 5;
			// Mettre à zero le score
			m_score = 0;
			// Lancer le moteur de jeu
			m_pinball.Initialize();
			// Initialize comes before Start so the engine is fully set up before it runs.
			m_pinball.Start();

			#endregion
		}

		/// <summary>
		/// Arrête le moteur du pinball.
		/// </summary>
		private void StopPinball()
		{
			// Arrêter le moteur de jeu
			m_pinball.Pause();
			// Arrêter les sons
			SoundPlayer.GetInstance().StopAllSounds();
			// Every sound, menu tracks included, is freed here, which is why StartMenu loads its
			// tracks again.
			SoundPlayer.GetInstance().FreeAllSounds();
			// Libérer les meshes compilées
			foreach (ICompiledMesh mesh in m_meshes.Values)
				m_device.FreeCompiledMesh(mesh);
			// Enlever l'éclairement des meshes du pinball
			m_device.RemoveLight(0);
			// Supprimer les meshes du hastable
			m_meshes.Clear();
			// Mettre à jour le plus haut pointage
			if (m_score > m_highScore)
				m_highScore = m_score;
		}

		/// <summary>
		/// Créer le périphérique d'affichage.
		/// </summary>
		public void CreateRenderDevice()
		{
			// The render device is OpenGL; TexturePath is set after Initialize so later mesh
			// compiles find their textures.
			m_device = new OpenGlRenderDevice();
			m_device.Initialize(this, RESOLUTION_X, RESOLUTION_Y, BPP, FULLSCREEN);
			// Il faut redimensionner le viewport malgré qu'on spécifie ses paramètres dans
			// la fonction d'initialisation pour les systèmes windows 98 ME
			m_device.Resize(ClientRectangle.Width, ClientRectangle.Height);
			m_device.TexturePath = TEXTURE_PATH;
		}

		/// <summary>
		/// Libérer le périphérique d'affichage.
		/// </summary>
		private void FreeRenderDevice()
		{
			m_device.Uninitialize();
			m_device = null;
		}

		/// <summary>
		/// Fonction principale du programme.
		/// </summary>
		[STAThread]
		static void Main()
		{
			try
			{
				// Resource paths are relative, so the working directory is moved to the
				// executable's folder before anything loads.
				Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));
				Application.Run(new PinballForm());
			}
			catch (Exception e)
			{
				// Any startup or runtime error reaching here is shown in a box instead of closing
				// silently.
				MessageBox.Show(e.Message + "\n\n" + e.StackTrace);
			}
		}

		/// <summary>
		/// Afficher un noeud de l'index spatial en mode debuggage.
		/// </summary>
		private void DrawOctreeNode(OctreeNode node)
		{
			// Recursion ends on null nodes and on leaves whose ChildNodes is null.
			if (node == null)
				return;

			m_device.DebugDrawBox(node.BoundingBox);

			if (node.ChildNodes != null)
			{
				foreach (OctreeNode childNode in node.ChildNodes)
					DrawOctreeNode(childNode);
			}
		}

		/// <summary>
		/// Redessine un à un tous les meshes dans la scène.
		/// </summary>
		private void RedrawAllCompiledMeshes()
		{
			// Opaque meshes draw first and translucent ones, alpha below 1, draw after, so
			// blending sees the opaque surfaces behind them.
			ArrayList delayedMeshes = new ArrayList();

			foreach (ICompiledMesh mesh in m_meshes.Values)
				// Si le mesh n'est pas transluscide, dessiner immédiatement
				if (mesh.Mesh.Material.Diffuse[3] == 1)
					m_device.DrawCompiledMesh(mesh);
				// Sinon, ajouter à la liste des meshes en attente
				else
					delayedMeshes.Add(mesh);

			foreach (ICompiledMesh mesh in delayedMeshes)
				m_device.DrawCompiledMesh(mesh);	                
		}

		/// <summary>
		/// Affiche la scène lorsque le menu est en fonction.
		/// </summary>
		private void RedrawMenu()
		{
			// Incrémenter de façon smooth l'animation du modèle
			if ((m_menuAnimation.Time + m_counter.TimeElapsed) > m_menuAnimation.Duration)
				m_menuAnimation.AdvanceToTime(0);
			else
				m_menuAnimation.AdvanceToTime(m_menuAnimation.Time + m_counter.TimeElapsed);

			// Mettre les paramètres de la scène 3D du menu
			m_device.SetPerspectiveProjection(45, 10, 10000);
			// The menu uses its own fixed camera and a far plane of 10000, much larger than the
			// game's 1000.
			m_device.SetView(50, -200, 500, 50, -100, 0, 0, 1, 0);

			// Afficher les meshes
			RedrawAllCompiledMeshes();

			// Mettre les paramètres en 2D
			m_device.SetOrthogonalProjection();

			// Afficher les instructions
			m_device.DrawText(
				"Projet du cours SIF-1032 Automne 2005\n" +
				"Par Jean Tremblay, 2005 Tous droits réservés\n" +
				"\n" +
				"Touches : \n" +
				"\n" +
				"   <Z> = Flipper de gauche\n" +
				"   <M> = Flipper de droite\n" +
				"   <V> = Changement de caméra (Balladeuse, fixe, balle)\n" +
				"   <S> = Suicide!\n" +
				"   <F11> = Afficher l'index spatial\n" +
				"   <F12> = Afficher les vélocités\n" +
				"   <Espace> = Ressor\n" +
				"   <Escape> = Quitter\n" +
				"\n" +
				"Appuyez sur <Entrée> pour démarrer...", "Tahoma", Color.Orange, 17, 160, 240);

			// Afficher le high score
			m_device.DrawText(string.Format("HIGH SCORE : {0}", m_highScore), "Tahoma", Color.Red, 26, 279, 539);
		}

		/// <summary>
		/// Recalcule toutes les coordonnées de texture avec environment mapping pour la balle.
		/// </summary>
		private void UpdateBallEnvironmentMapping()
		{
			// Recalculer les coordonnées de texture avec environment mapping
			foreach (Ball ball in m_pinball.Balls)
			{
				// Each ball mesh gets a texture offset from the ball's X and Z on the table, so
				// the reflection slides as it rolls; at X = -35, Z = 63 the offset is (0, 0), and
				// one unit of X moves it by 1/70.
				foreach (Mesh mesh in ball.Model.Meshes)
				{
					// Recalculer les coordonnées de textures de la balle
					// (Pour avoir le bon comportement avec l'environment mapping)
					mesh.TextureTransform = Matrix.Translation3d((ball.Position.X + ENV_MAP_OFFSET_X) * ENV_MAP_SCALE_X, (ball.Position.Z + ENV_MAP_OFFSET_Y) * ENV_MAP_SCALE_Y, 0);
					// Coordinates are rebuilt every frame, after the transform is set and before
					// the mesh is drawn.
					mesh.UpdateTextureCoordinates();
				}
			}
		}

		/// <summary>
		/// Affiche la scène lorsque le moteur de jeu est en fonction.
		/// </summary>
		private void RedrawPinball()
		{
            
            // Mettre à jour les composants du pinball
			m_pinball.Update();

			float angle = 45.0f;
			Vector eyePos = null;
			Vector atPos = null;

			// Si aucune balle, afficher dernière position
			if (m_pinball.Balls.Count == 0)
			{
				// With no ball the fixed view looks at the ball's last known position so the
				// camera does not jump.
				eyePos = new Vector(5, 95, 120);
				atPos = m_lastPos;
			}
			// Sinon, effectuer les calculs pour la caméra selon la balle
			else
			{
				// Référence sur la balle
				Ball ball = m_pinball.Balls[0];

				// Positionner la caméra selon la balle
				switch (m_cameraMode % 3)
				{
					// Balladeuse
					case 0:
						// The roving camera sits halfway between the center and the ball, e.g. a
						// ball at X 20, Z 40 gives the eye at (10, 65, 50).
						eyePos = new Vector(ball.Position.X / 2f, 65, ball.Position.Z / 2f + 30);
						atPos = ball.Position;
						break;
					// Vue fixe
					case 1:
						eyePos = new Vector(5, 95, 120);
						atPos = ball.Position;
						break;
					// Vue première personne
					case 2:
						angle = 90;
						eyePos = ball.Position + new Vector(0, 1, 0);
						// The first person view looks along the ball's horizontal velocity; at
						// zero velocity the eye and target are only one unit apart vertically.
						atPos = ball.Position + new Vector(ball.Velocity.X, 0, ball.Velocity.Z);
						break;
				}

				// Sauvegarder dernière position valide (pour quand aucune balle existe)
				m_lastPos = ball.Position;

				// Si la balle passe sous la table, elle est est erreur, suicide!
				if (ball.Position.Y < -50)
				{
					SoundPlayer.GetInstance().PlaySound("Bug");

					KillBall(true);
				}
			}

			// Paramétrer la scène 3D
			m_device.SetPerspectiveProjection(angle, 1, 1000);
			
			// eyePos and atPos are set on every path above, since the switch on a value modulo 3
			// covers all cases.
			m_device.SetView(eyePos.X, eyePos.Y, eyePos.Z, atPos.X, atPos.Y, atPos.Z, 0, 1, 0);

			// Calculer les UVW mapping
            UpdateBallEnvironmentMapping();

			// Afficher les triangles
			RedrawAllCompiledMeshes();

			// Dessiner l'index spatial
			if (m_showOctree)
				DrawOctreeNode(m_pinball.Octree.Root);

			// Afficher les vélocités
			if (m_showVelocities)
				foreach (Ball ball in m_pinball.Balls)
					m_device.DebugDrawLine(ball.Position, ball.Position + ball.Velocity);

			// Mettre les paramètres en 2D
			m_device.SetOrthogonalProjection();

			// Afficher les infos de jeu
			m_device.DrawText(string.Format("Balles : {0} Score : {1} FPS : {2}", m_balls, m_score, 1.0f / m_counter.TimeElapsed), "Tahoma", Color.Orange, 17, 10, 17);
		}

		/// <summary>
		/// Met à jour le nombre de balles restantes. Lorsque necéssaire, retire les meshes
		/// de la balle.
		/// </summary>
		/// <param name="remove">Enlever la balle de la table de jeu</param>
		private void KillBall(bool remove)
		{
			// Without a ball there is nothing to remove and no ball is lost, so a repeated S or a
			// double drain does not cost two balls.
			if (m_pinball.Balls.Count == 0)
				return;

			// Enlever les meshes de la balle
			foreach (Mesh mesh in m_pinball.Balls[0].Model.Meshes)
			{
				m_device.FreeCompiledMesh((ICompiledMesh)m_meshes[mesh]);
				m_meshes.Remove(mesh);
			}
			
			// Supprimer la balle
			if (remove)
				m_pinball.Balls.RemoveAt(0);

			// Décrémenter le nombre de balles
			m_balls--;

			// Afficher le menu si on a atteint la fin du jeu
			if (m_balls == 0)
			{
				StopPinball();
				StartMenu();
			}
		}

		/// <summary>
		/// Redessine la scène selon son état (menu ou table de jeu).
		/// </summary>
		private void RedrawScene()
		{
			// Effacer la scène
			m_device.Clear(Color.Black);
			// Mettre à jour le compteur de performance
			m_counter.Update();
			// Afficher la scène en fonction
			if (m_menu)
			{
				// Si le moteur de jeu existe, l'enlever
				if (m_pinball != null)
					m_pinball = null;
				// Afficher la scène du menu
				RedrawMenu();
			}
			else
				// Afficher la scène de jeu
				RedrawPinball();

			// Renvoyer la scène à l'écran
			m_device.SwapBuffers();
		}

		#endregion

		#region Évènements de la fenêtre

		/// <summary>
		/// Evènement technique de windows déclenché lors de l'affichage de la fenêtre,
		/// invalide la fenêtre afin qu'elle soit constamment redessinée.
		/// </summary>
		private void PinballForm_Paint(object sender, PaintEventArgs e)
		{
			RedrawScene();
			// Invalidating from inside Paint queues the next Paint, which makes a continuous
			// render loop on the UI thread.
			Invalidate();
		}

		/// <summary>
		/// Déclenché lorsque l'usager enfonce une touche du clavier.
		/// </summary>
		private void PinballForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Évènements lorsque le menu est en fonction
			if (m_menu)
			{
				// Entrain de démarrer le jeu
				if (e.KeyCode == Keys.Enter)
				{
					// StopMenu must run first so the menu meshes and light are freed before the
					// game adds its own under the same light index 0.
					StopMenu();
					StartPinball();
				}
				// Quitter le jeu
				else if (e.KeyCode == Keys.Escape)
					Application.Exit();
			}
			// Évènements lorsque la table de jeu est en fonction
			else
			{
				switch (e.KeyCode)
				{
					// Flipper de gauche
					case Keys.Z:
						m_flipperLeft.Press();
						break;
					// Flipper de droite
					case Keys.M:
						m_flipperRight.Press();
						break;
					// Changer de mode de caméra
					case Keys.V:
						// The value is only ever incremented; RedrawPinball uses it modulo 3.
						m_cameraMode++;
						break;
					// Suicide!!!!
					case Keys.S:
						// This removes the ball from the engine as well, so it counts as a lost
						// ball.
						KillBall(true);
						break;
					// Commencer à tirer sur le plunger
					case Keys.Space:
						// Pulling lasts while Space is held; the release on KeyUp fires the
						// plunger.
						m_plunger.StartPulling();
						break;
					// Activer le debugging de l'index spatial
					case Keys.F11:
						m_showOctree = !m_showOctree;
						break;
					// Activer le debugging des vélocités
					case Keys.F12:
						m_showVelocities = !m_showVelocities;
						break;
					// Quitter le jeu
					case Keys.Escape:
						Application.Exit();
						break;
				}
			}
		}

		/// <summary>
		/// Déclenché lorsque l'usager relache une touche du clavier.
		/// </summary>
		private void PinballForm_KeyUp(object sender, KeyEventArgs e)
		{
			// Évènements valides lorsque le menu n'est pas en fonction
            if (!m_menu)
			{
				// A key released after the game returned to the menu is ignored; the next game
				// builds new flippers and a new plunger, at rest.
				switch(e.KeyCode)
				{
					// Flipper de gauche
					case Keys.Z:
						m_flipperLeft.Release();
						break;
					// Flipper de droite
					case Keys.M:
						m_flipperRight.Release();
						break;
					// Arrêter de tirer sur le plunger
					case Keys.Space:
						m_plunger.Release();
						break;
				}
			}
		}

		#endregion

		#region Événements des objets pinball

		/// <summary>
		/// Déclenché lorsque la balle touche au bumpeur.
		/// </summary>
		private void BumperHit(object sender, EventArgs e)
		{
			Bumper bumper = sender as Bumper;

			// Augmenter le pointage et jouer un son selon le type de bumper
			if (bumper.Normal == null)
			{
				m_score += 10000;
				SoundPlayer.GetInstance().PlaySound("Bumper1");
			}
			else
			{
				m_score += 10000;
				SoundPlayer.GetInstance().PlaySound("Bumper2");
			}
		}

		/// <summary>
		/// Déclenché lorsque le plunger est relaché.
		/// </summary>
		private void PlungerReleased(object sender, EventArgs e)
		{
			// Augmenter le pointage et jouer le son du plunger
			m_score += 500;
            // The plunger adds 500 on each release, even with no ball in the lane.
            SoundPlayer.GetInstance().PlaySound("Plunger");
		}

		/// <summary>
		/// Déclenché lorsque le flipper s'active.
		/// </summary>
		private void FlipperPressed(object sender, EventArgs e)
		{
			// Jouer un son de flipper aléatoirement
			switch (m_random.Next(2))
			{
				case 0:
					SoundPlayer.GetInstance().PlaySound("Flipper1");
					break;
				case 1:
					SoundPlayer.GetInstance().PlaySound("Flipper2");
					break;
			}
		}

		/// <summary>
		/// Déclenché lorsque la balle touche au point de mort.
		/// </summary>
		private void KillPointHit(object sender, EventArgs e)
		{
			// Augmenter le pointage et jouer un son aléatoire
			m_score += 100000;

			// Random.Next(3) returns 0 to 2, so each kill sound has equal odds.
			switch (m_random.Next(3))
			{
				case 0:
					SoundPlayer.GetInstance().PlaySound("Kill1");
					break;
				case 1:
					SoundPlayer.GetInstance().PlaySound("Kill2");
					break;
				case 2:
					SoundPlayer.GetInstance().PlaySound("Kill3");
					break;
			}

			// Enlever une balle
			KillBall(false);
		}

		/// <summary>
		/// Déclenché lorsqu'une balle sort du point de spawn.
		/// </summary>
		private void SpawnPointSpawned(object sender, EventArgs e)
		{
			// Augmenter le pointage et jouer un son de spawn
			m_score += 25000;

			// Remettre les meshes de la balle sur la table
			foreach (Mesh mesh in m_pinball.Balls[0].Model.Meshes)
				m_meshes.Add(mesh, m_device.CompileMesh(mesh));

            // Son de spawn
            SoundPlayer.GetInstance().PlaySound("Spawn");
		}

		/// <summary>
		/// Déclenché lorsqu'une balle entre dans un warp.
		/// </summary>
		private void KickerBallThrown(object sender, EventArgs e)
		{
			// Augmenter le pointage et jouer un son de warp
			m_score += 1000000;

			// Random.Next(4) returns 0 to 3, one case per warp sound.
			switch (m_random.Next(4))
			{
				case 0:
					SoundPlayer.GetInstance().PlaySound("Warp1");
					break;
				case 1:
					SoundPlayer.GetInstance().PlaySound("Warp2");
					break;
				case 2:
					SoundPlayer.GetInstance().PlaySound("Warp3");
					break;
				case 3:
					SoundPlayer.GetInstance().PlaySound("Warp4");
					break;
			}
		}

		/// <summary>
		/// Déclenché lorsqu'une balle touche à un switch.
		/// </summary>
		private void SwitchHit(object sender, EventArgs e)
		{
			// Augmenter le pointage et jouer un son de switch
			switch (m_random.Next(2))
			{
				case 0:
					SoundPlayer.GetInstance().PlaySound("Switch1");
					break;
				case 1:
					SoundPlayer.GetInstance().PlaySound("Switch2");
					break;
			}

			m_score += 5000;
		}

		#endregion
	}
}
