/*
 * Draws a filled circular sector whose radius and degree angles mark the sprite's content invalid
 * when they change. RebuildContent then traces a pie from the node's centre through the shared
 * ShapeBuilder into a reused mesh and draws it on the canvas.
 */
using Velleza.Graphics;

namespace Velleza
{
	// circle/arc graphic node
	public class Arc : UISprite
	{
		float _Radius = 0;
		float _StartAngle = 0;
		float _EndAngle = 0;
		Graphics.Mesh _Mesh = null;

		///////////////////////////////////// Properties
		public float Radius { get { return _Radius; } set {
				if ( value != _Radius ) {
					_Radius = value;
					this.MarkContentInvalid();
				} } }
		public float StartAngle { get { return _StartAngle; } set {
					if ( value != _StartAngle ) {
						_StartAngle = value;
						this.MarkContentInvalid();
					}
				} }
		public float EndAngle { get { return _EndAngle; } set {
				if ( value != _EndAngle ) {
					_EndAngle = value;
					this.MarkContentInvalid();
				} } }
		public float Ratio {
			// Example: StartAngle 0 and EndAngle 90 give 0.25, and any span of 360 degrees or more
			// reads as 1.
			get { return Mathf.Clamp(Mathf.Abs( EndAngle - StartAngle ) / 360 , 0, 1);	}
			
			set {
				// Keeps EndAngle fixed and moves StartAngle, so Ratio 0.25 with EndAngle 90 sets
				// StartAngle to 0.
				this.StartAngle  = this.EndAngle - Mathf.Clamp( value, 0, 1 ) * 360;
			} }

		///////////////////////////////////// Methods
		public Arc()
		{
			// The accessor copies the vector's X into Ratio and ignores sprites that are not Arc.
			Animation.RegisterAccessor( "Arc.Ratio", ( sprite2D, vec3 ) => { Arc arc = sprite2D as Arc; if ( arc != null ) arc.Ratio = vec3.X;} );
		}
		
		///////////////////////////////////// overrides

		public override void RebuildContent()
		{
		   ShapeBuilder spr = ShapeBuilder.Singleton;
			spr.Clear();

			spr.BeginFill( Color );
			spr.MoveTo( Width / 2, Height / 2 );
			spr.DrawArc( Width / 2, Height / 2, _Radius, _StartAngle, _EndAngle );
			spr.EndFill();
			
			if ( _Mesh == null )
				_Mesh = new Mesh( new Graphics.DefaultMeshFormat(), true, true );
			
			// Resetting the counts lets the existing mesh be refilled instead of holding the
			// previous shape.
			_Mesh.VertexCount = _Mesh.IndexCount = 0;
			spr.Build( _Mesh );

			if ( Canvas == null )
				Canvas = Velleza.Canvas.Alloc();
			
			Canvas.Clear();
			Canvas.DrawMesh( _Mesh, Velleza.Canvas.SquareTexture );
		}

		public override void Dispose()
		{
			if ( _Mesh != null )
				_Mesh.Dispose();

			_Mesh = null;
			base.Dispose();
		}
	}
}
