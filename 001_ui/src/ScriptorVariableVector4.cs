/*
 * Holds a four-float script variable made of four ScriptorVariableFloat components, which store
 * the values and carry out the animation. getVector and setVector turn those components into a
 * Vector4 and back, and every command works through that pair. The "To" and "Curve" commands pass
 * each axis its own interpolation, so the vector is animating or waiting whenever any one
 * component is. Assignment evaluates a script expression of vectors joined by * / + -, with its
 * own operator-picking loop, and calcBool gives comparisons as an int 1 or 0.
 */
using UnityEngine;

// 4つの浮動小数スクリプター変数
public class ScriptorVariableVector4 : ScriptorVariableBase
{
	/// <summary>
	/// The component objects are made once and live for the whole lifetime of the variable. Setters
	/// only change their values, so any reference handed out through getValue stays linked to this
	/// vector.
	/// </summary>
	protected ScriptorVariableFloat m_x = new ScriptorVariableFloat( 0.0f ) ;
	protected ScriptorVariableFloat m_y = new ScriptorVariableFloat( 0.0f ) ;
	protected ScriptorVariableFloat m_z = new ScriptorVariableFloat( 0.0f ) ;
	protected ScriptorVariableFloat m_w = new ScriptorVariableFloat( 0.0f ) ;

	public ScriptorVariableVector4()
	{
		setVector( Vector4.zero ) ;
	}
	public ScriptorVariableVector4( Vector4 v )
	{
		setVector( v ) ;
	}

	/// <summary>
	/// Valid only while all four components are valid. Update and every getValue id return early or
	/// give null otherwise.
	/// </summary>
	public override bool					isValid() { return m_x.isValid() && m_y.isValid() && m_z.isValid() && m_w.isValid() && true ; }

	public override void					update( float delta )
	{
		if( !isValid() ){ return ; }

		m_x.update( delta ) ;
		m_y.update( delta ) ;
		m_z.update( delta ) ;
		m_w.update( delta ) ;
	}

	public override TYPE					getType() { return TYPE.VECTOR4 ; }

	public override bool					getBool()
	{
		// True when the vector does not compare equal to zero under Unity's Vector4 equality, so
		// (0,0,0,0.5) is true.
		return getVector() != Vector4.zero && true ;
	}

	public override string					getString()
	{
		// Joins the components' own string forms, for example "(1,2,3,4)" when each component
		// prints as its bare number.
		return "(" + m_x.getString() +
					"," + m_y.getString() +
					"," + m_z.getString() +
					"," + m_w.getString() +
					")" ;
	}

	public Vector4							getVector()
	{
		return new Vector4( m_x.getFloat(), m_y.getFloat(), m_z.getFloat(), m_w.getFloat() ) ;
	}

	public void								setVector( Vector4 v )
	{
		setVector( v.x, v.y, v.z, v.w ) ;
	}

	public void								setVector( float fx, float fy, float fz, float fw )
	{
		m_x.setFloat( fx ) ;
		m_y.setFloat( fy ) ;
		m_z.setFloat( fz ) ;
		m_w.setFloat( fw ) ;
	}

	public override ScriptorVariableBase	getValue( string id )
	{
		// x, y, z and w return the live component objects rather than copies, so changing the
		// returned variable changes this vector. The derived ids below build fresh variables
		// instead.
		if     ( id.CompareTo( "x"        ) == CMP_EQ ){ return isValid() ? m_x : null ; }
		else if( id.CompareTo( "y"        ) == CMP_EQ ){ return isValid() ? m_y : null ; }
		else if( id.CompareTo( "z"        ) == CMP_EQ ){ return isValid() ? m_z : null ; }
		else if( id.CompareTo( "w"        ) == CMP_EQ ){ return isValid() ? m_w : null ; }
		else if( id.CompareTo( "mag"      ) == CMP_EQ ){ return isValid() ? new ScriptorVariableFloat( ( ( Vector4 )( getVector() ) ).magnitude ) : null ; }
		else if( id.CompareTo( "sqrmag"   ) == CMP_EQ ){ return isValid() ? new ScriptorVariableFloat( ( ( Vector4 )( getVector() ) ).sqrMagnitude ) : null ; }
		else if( id.CompareTo( "inv"      ) == CMP_EQ ){ return isValid() ? new ScriptorVariableVector4( -getVector() ) : null ; }
		else if( id.CompareTo( "normalize") == CMP_EQ ){ return isValid() ? new ScriptorVariableVector4( ( ( Vector4 )( getVector() ) ).normalized ) : null ; }

		return base.getValue( null ) ;
	}

	public override bool execCommand( ScriptorBase src, string cmd )
	{
		// The result of the expression replaces the vector only on success. If parsing fails, the
		// current value is left unchanged.
		if     ( cmd.CompareTo( "="        ) == CMP_EQ )
		{
			Vector4 v ;
			if( !calcValue( out v, src ) ){ return false ; }
			setVector( v ) ;
			return true ;
		}
		else if( cmd.CompareTo( "Scale"    ) == CMP_EQ )
		{
			ScriptorVariableNumber value = src.popScriptValue<ScriptorVariableNumber>() ;
			if( value == null ){ return false ; }
			// Multiplies all four components by one scalar. For example, (1,2,3,4) scaled by 0.5
			// becomes (0.5,1,1.5,2).
			setVector( ( Vector4 )( getVector() ) * value.getFloat() ) ;
			return true ;
		}
		else if( cmd.CompareTo( "Normalize") == CMP_EQ )
		{
			setVector( ( ( Vector4 )( getVector() ) ).normalized ) ;
			return true ;
		}
		else if( cmd.CompareTo( "To"       ) == CMP_EQ )
		{
			// Arguments are popped in the order target, time, mode. Only the target is required:
			// time defaults to 0 and mode defaults to ONCE, and parseEnum also falls back to ONCE
			// for an unknown mode name.
			ScriptorVariableVector4	v		= src.popScriptValue<ScriptorVariableVector4>() ;
			ScriptorVariableNumber	time	= src.popScriptValue<ScriptorVariableNumber>() ;
			ScriptorVariableString	mode	= src.popScriptValue<ScriptorVariableString>() ;

			if( v == null ){ return false ; }

			to
			(
				v.getVector(),
				( time      != null )? time.getFloat()                                       : 0.0f,
				Global.parseEnum<Lerp.MODE>( ( mode != null )? mode.getString() : "ONCE", Lerp.MODE.ONCE )
			) ;

			return true ;
		}
		else if( cmd.CompareTo( "ToAdd"    ) == CMP_EQ )
		{
			ScriptorVariableVector4	v		= src.popScriptValue<ScriptorVariableVector4>() ;
			ScriptorVariableNumber	time	= src.popScriptValue<ScriptorVariableNumber>() ;
			ScriptorVariableString	mode	= src.popScriptValue<ScriptorVariableString>() ;

			if( v == null ){ return false ; }

			// Same as To, except the target is the current value plus the popped vector. The sum
			// is taken once at the start, so (1,1,1,1) with an offset of (2,0,0,0) heads to
			// (3,1,1,1).
			to
			(
				getVector() + v.getVector(),
				( time      != null )? time.getFloat()                                       : 0.0f,
				Global.parseEnum<Lerp.MODE>( ( mode != null )? mode.getString() : "ONCE", Lerp.MODE.ONCE )
			) ;
			return true ;
		}
		else if( cmd.CompareTo( "Curve"    ) == CMP_EQ )
		{
			// Pop order is in-control, out-control, target, time, mode. Time and mode take the
			// same defaults as To.
			ScriptorVariableVector4	inVec	= src.popScriptValue<ScriptorVariableVector4>() ;
			ScriptorVariableVector4	outVec	= src.popScriptValue<ScriptorVariableVector4>() ;
			ScriptorVariableVector4	tgtVec	= src.popScriptValue<ScriptorVariableVector4>() ;
			ScriptorVariableNumber	time	= src.popScriptValue<ScriptorVariableNumber>() ;
			ScriptorVariableString	mode	= src.popScriptValue<ScriptorVariableString>() ;

			// The target and both control vectors must be present.
			if( tgtVec == null || inVec == null || outVec == null ){ return false ; }

			curve
			(
				inVec.getVector(),
				outVec.getVector(),
				tgtVec.getVector(),
				( time      != null )? time.getFloat()                                      : 0.0f,
				Global.parseEnum<Bezier.MODE>( ( mode != null )? mode.getString() : "ONCE", Bezier.MODE.ONCE )
			) ;
			return true ;
		}

		return base.execCommand( src, cmd ) ;
	}

	/// <summary>
	/// Both checks OR the four components, so the vector counts as animating or waiting until its
	/// slowest axis finishes.
	/// </summary>
	public override bool					isAnim() { return ( m_x.isAnim() || m_y.isAnim() || m_z.isAnim() || m_w.isAnim() ) && true ; }
	public override bool					isWait() { return ( m_x.isWait() || m_y.isWait() || m_z.isWait() || m_w.isWait() ) && true ; }

	public void								to( Vector4 tgt, float time, Lerp.MODE mode = Lerp.MODE.ONCE )
	{
		// Each axis gets its own interpolation with the same time and mode, so all four axes start
		// together and share a duration.
		m_x.to( tgt.x, time, mode ) ;
		m_y.to( tgt.y, time, mode ) ;
		m_z.to( tgt.z, time, mode ) ;
		m_w.to( tgt.w, time, mode ) ;
	}

	// ベジエ補間
	public void								curve( Vector4 inVec, Vector4 outVec, Vector4 tgt, float time, Bezier.MODE mode = Bezier.MODE.ONCE )
	{
		// The Bezier interpolation is split per axis. Each component gets its own in-control,
		// out-control and target values.
		m_x.curve( inVec.x, outVec.x, tgt.x, time, mode ) ;
		m_y.curve( inVec.y, outVec.y, tgt.y, time, mode ) ;
		m_z.curve( inVec.z, outVec.z, tgt.z, time, mode ) ;
		m_w.curve( inVec.w, outVec.w, tgt.w, time, mode ) ;
	}

	public override ScriptorVariableBase	calcBool( out bool err, ScriptorBase src )
	{
		// The variable named err carries the comparison result, not an error flag. It starts
		// false, so an operator that does not apply to the operand's type gives 0.
		err = false ;
		OPERATOR op ;
		if( !getBoolOperator( out op, src ) ){ return null ; }

		ScriptorVariableBase value = src.popScriptValue() ;
		if( value == null ){ return null ; }

		// A vector operand supports ==, !=, && and ||. Any other type supports only && and ||,
		// each side using its getBool.
		if( value.getType() == TYPE.VECTOR4 )
		{
			switch( op )
			{
				case OPERATOR.EQUAL     : err = getVector() == ( (ScriptorVariableVector4)value ).getVector() && true ; break ;
				case OPERATOR.NOT_EQUAL : err = getVector() != ( (ScriptorVariableVector4)value ).getVector() && true ; break ;
				case OPERATOR.LOGIC_AND : err = getBool()            && value.getBool() && true ;break ;
				case OPERATOR.LOGIC_OR  : err = ( getBool()          || value.getBool() ) && true ; break ;
			}
		}
		else
		{
			switch( op )
			{
				case OPERATOR.LOGIC_AND : err = getBool()            && value.getBool() && true ;break ;
				case OPERATOR.LOGIC_OR  : err = ( getBool()          || value.getBool() ) && true ; break ;
			}
		}

		// The result is returned as an int variable, 1 or 0. Null is returned only when the
		// operator or operand cannot be read.
		return ( ScriptorVariableBase )( new ScriptorVariableInt( err? 1 : 0 ) ) ;
	}

	protected bool							getOperator( out OPERATOR op, ScriptorBase src )
	{
		op = OPERATOR.UNKNOWN ;

		// Reads the next raw token from the script, with an empty default. Anything other than the
		// four arithmetic symbols ends the expression with failure.
		string work = src.m_cs_script.popString( string.Empty ) ;

		if     ( work == "*" ){ op = OPERATOR.MULTI ; }
		else if( work == "/" ){ op = OPERATOR.DIV ; }
		else if( work == "+" ){ op = OPERATOR.PLUS ; }
		else if( work == "-" ){ op = OPERATOR.MINUS ; }
		else{ return false ; }

		return true ;
	}

	protected bool							getBoolOperator( out OPERATOR op, ScriptorBase src )
	{
		op = OPERATOR.UNKNOWN ;

		string work = src.m_cs_script.popString( string.Empty ) ;

		if     ( work == "==" ){ op = OPERATOR.EQUAL ; }
		else if( work == "!=" ){ op = OPERATOR.NOT_EQUAL ; }
		else if( work == "&&" ){ op = OPERATOR.LOGIC_AND ; }
		else if( work == "||" ){ op = OPERATOR.LOGIC_OR ; }
		else{ return false ; }

		return true ;
	}

	protected bool							getParam( out Vector4 data, ScriptorBase src )
	{
		data = Vector4.zero ;

		// Each operand must be a vector variable, so a bare number in a vector expression makes
		// parsing fail.
		ScriptorVariableVector4 stack = src.popScriptValue<ScriptorVariableVector4>() ;
		if( stack == null ){ return false ; }

		data = stack.getVector() ;

		return true ;
	}

	protected bool							calcValue( out Vector4 calc, ScriptorBase src )
	{
		calc = Vector4.zero ;

		// A single operand followed by the end of the parameters is returned as is, without
		// building the lists.
		if( !getParam( out calc, src ) ){ return false ; }
		if( src.m_cs_script.isParamEnd() ){ return true ; }

		System.Collections.Generic.List<Vector4>		stack	= new System.Collections.Generic.List<Vector4>() ;
		System.Collections.Generic.List<OPERATOR>	ropr	= new System.Collections.Generic.List<OPERATOR>() ;

		stack.Add( calc ) ;

		// Operators and operands must alternate until the parameters end, leaving one more operand
		// than operator. For example, a + b * c gives the operand list [a,b,c] and the operator
		// list [PLUS,MULTI].
		while( !src.m_cs_script.isParamEnd() )
		{
			OPERATOR op ;
			if( !getOperator( out op, src ) ){ return false ; }
			ropr.Add( op ) ;
			if( !getParam( out calc, src ) ){ return false ; }
			stack.Add( calc ) ;
		}

		// Each pass picks the operator with the lowest enum value, taking the leftmost on ties,
		// and stops scanning early once the pick is MULTI. That one operator is applied to its two
		// neighbours. This lets the enum order set precedence.
		while( stack.Count >= 2 )
		{
			int i = 0 ;
			for( int j = 1 ; j < ropr.Count ; j ++ )
			{
				if( ( int )( ropr[ i ] ) == ( int )( OPERATOR.MULTI ) ){ break ; }

				if( ( int )( ropr[ j ] ) < ( int )( ropr[ i ] ) )
				{
					i = j ;
				}
			}

			switch( ropr[ i ] )
			{
				case OPERATOR.MULTI
				:	calc = new Vector4( stack[ i ].x * stack[ i + 1 ].x, stack[ i ].y * stack[ i + 1 ].y, stack[ i ].z * stack[ i + 1 ].z, stack[ i ].w * stack[ i + 1 ].w ) ;
					break ;
				case OPERATOR.DIV
				:	calc = new Vector4( stack[ i ].x / stack[ i + 1 ].x, stack[ i ].y / stack[ i + 1 ].y, stack[ i ].z / stack[ i + 1 ].z, stack[ i ].w / stack[ i + 1 ].w ) ;
					break ;
				case OPERATOR.PLUS
				:	calc = stack[ i ] + stack[ i + 1 ] ;
					break ;
				case OPERATOR.MINUS
				:	calc = stack[ i ] - stack[ i + 1 ] ;
					break ;
				default
				:	return false ;
			}

			// Replaces the two operands with their result and drops the operator, keeping the
			// lists aligned. For example, picking index 1 in [a,b,c] with [PLUS,MULTI] leaves
			// [a,b*c] and [PLUS].
			stack.RemoveAt( i + 1 ) ;
			stack.RemoveAt( i ) ;
			stack.Insert( i, calc ) ;

			ropr.RemoveAt( i ) ;
		}

		calc = stack[ 0 ] ;

		return true ;
	}
}
