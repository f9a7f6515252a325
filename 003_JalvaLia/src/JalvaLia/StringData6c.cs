/*
 * Builds and parses a little-endian binary record in a StringBuilder whose chars each carry one
 * byte value, then turns it into text drawn from a 64-symbol table and back. Writers append at the
 * end or insert at a marked position, readers consume from a cursor that starts at zero, and
 * strings are stored as a length prefix followed by two bytes per char. With CheckCRC, UrlEncode
 * first scrambles the bytes and appends a checksum, and UrlDecode checks and undoes that, so both
 * sides must pass the same flag.
 */
using System;
using System.Text;

namespace JalvaLia
{
public class StringData6c
{
	public StringData6c(string StringBuff ) { Reset(   ) ; Buff.Append( StringBuff ) ; }
	public StringData6c(           ) { Reset(   ) ;}
	public void		Clear(   ) { Reset(   ) ; }

	/// <summary>
	/// Both cursors reset too, so reads restart at the first byte and inserts go to the front until
	/// MarkInsertPos is called.
	/// </summary>
	private void	Reset(   ) { sp = 0 ; InsertPos = 0 ; Buff.Length = 0 ; }

	public void		SetBuff( string Data ) { Reset(   ) ; Buff.Append( Data ) ; }
	public string	GetBuff(   ) { return( Buff.ToString(   ) ) ; }
	/// <summary>
	/// Joins byte pairs low byte first into one char each, so bytes 0x41, 0x00 give "A"; an odd
	/// trailing byte becomes a char by itself.
	/// </summary>
	public string	GetBuffUnicode( )
	{
		System.Text.StringBuilder	SBuf = new System.Text.StringBuilder(  ) ;
		int		i = 0 ;
		while( i < Buff.Length )
		{
			int		ch = Convert.ToInt32( Buff[ i ] ) ;
			i++ ;
			if( i < Buff.Length )
			{
				ch |= Convert.ToInt32( Buff[ i ] ) << 8 ;
				i++ ;
			}
			SBuf.Append( Convert.ToChar( ch ) ) ;
		}
		return( SBuf.ToString(   ) ) ;
	}

	/// <summary>
	/// Stores the four bytes lowest first, so -2 becomes FE FF FF FF through the unsigned cast.
	/// </summary>
	public void		AppendInteger( int Value ) 
	{
		uint	ulng = (uint)Value ;
		Buff.Append( Convert.ToChar(  ulng        & 0xff ) ) ;
		Buff.Append( Convert.ToChar( ( ulng >> 8 ) & 0xff ) ) ;
		Buff.Append( Convert.ToChar( ( ulng >> 16 ) & 0xff ) ) ;
		Buff.Append( Convert.ToChar( ( ulng >> 24 ) & 0xff ) ) ;
	}
	public void		AppendWord( int Value ) 
	{
		uint	ulng = (uint)Value ;
		Buff.Append( Convert.ToChar(  ulng        & 0xff ) ) ;
		Buff.Append( Convert.ToChar( ( ulng >> 8 ) & 0xff ) ) ;
	}
	public void		AppendByte( int Value ) 
	{
		uint	ulng = (uint)Value ;
		Buff.Append( Convert.ToChar(  ulng        & 0xff ) ) ;
	}
	/// <summary>
	/// InsertPos advances after each byte, so several inserts after one mark keep their call order,
	/// ahead of whatever was appended after the mark.
	/// </summary>
	public void		InsertInteger( int Value ) 
	{
		uint	ulng = (uint)Value ;
		Buff.Insert( InsertPos , Convert.ToChar(  ulng        & 0xff ) ) ; InsertPos++ ;
		Buff.Insert( InsertPos , Convert.ToChar( ( ulng >> 8 ) & 0xff ) ) ; InsertPos++ ;
		Buff.Insert( InsertPos , Convert.ToChar( ( ulng >> 16 ) & 0xff ) ) ; InsertPos++ ;
		Buff.Insert( InsertPos , Convert.ToChar( ( ulng >> 24 ) & 0xff ) ) ; InsertPos++ ;
	}
	public void		InsertWord( int Value ) 
	{
		uint	ulng = (uint)Value ;
		Buff.Insert( InsertPos , Convert.ToChar(  ulng        & 0xff ) ) ; InsertPos++ ;
		Buff.Insert( InsertPos , Convert.ToChar( ( ulng >> 8 ) & 0xff ) ) ; InsertPos++ ;
	}
	public void		InsertByte( int Value ) 
	{
		uint	ulng = (uint)Value ;
		Buff.Insert( InsertPos   , Convert.ToChar(  ulng        & 0xff ) ) ; InsertPos++ ;
	}

	/// <summary>
	/// Needs four bytes from sp; when fewer remain it returns 0 without moving sp, so a short
	/// buffer reads as zero instead of throwing.
	/// </summary>
	public int		ReadInteger(  )
	{
		uint	ulng ;
		if( sp >= ( Buff.Length - 3 ) ) return( 0 ) ;
		ulng = Convert.ToUInt32( Buff[ sp ] ) ;		sp++ ;
		ulng |= ( Convert.ToUInt32( Buff[ sp ] ) << 8 ) ; sp++ ;
		ulng |= ( Convert.ToUInt32( Buff[ sp ] ) << 16 ) ; sp++ ;
		ulng |= ( Convert.ToUInt32( Buff[ sp ] ) << 24 ) ; sp++ ;
		return( (int)ulng ) ;
	}
	public int		ReadWord(  )
	{
		uint	ulng ;
		if( sp >= ( Buff.Length - 1 ) ) return( 0 ) ;
		ulng = Convert.ToUInt32( Buff[ sp ] ) ;		sp++ ;
		ulng |= ( Convert.ToUInt32( Buff[ sp ] ) << 8 ) ; sp++ ;
		return( (int)ulng ) ;
	}
	public int		ReadByte(  )
	{
		uint	ulng ;
		if( sp >= Buff.Length ) return( 0 ) ;
		ulng = Convert.ToUInt32( Buff[ sp ] ) ;		sp++ ;
		return( (int)ulng ) ;
	}

	//文字列を追加する場合はUTF16で追加する
	public void		AppendString( string Value )
	{
		AppendWord( Value.Length ) ;
		for( int i = 0 ; i < Value.Length ; i++ ) { AppendWord( Convert.ToInt32( Value[ i ] ) ) ; }
	}
	public void		AppendShortString( string Value )
	{
		// The length prefix is one byte, so a longer string is cut to 255 chars.
		if( Value.Length > 255 ) Value = Value.Substring( 0 , 255 ) ;
		AppendByte( Value.Length ) ;
		for( int i = 0 ; i < Value.Length ; i++ ) { AppendWord( Convert.ToInt32( Value[ i ] ) ) ; }
	}
	public void		AppendLongString( string Value )
	{
		AppendInteger( Value.Length ) ;
		for( int i = 0 ; i < Value.Length ; i++ ) { AppendWord( Convert.ToInt32( Value[ i ] ) ) ; }
	}
	public void		InsertString( string Value )
	{
		InsertWord( Value.Length ) ;
		for( int i = 0 ; i < Value.Length ; i++ ) { InsertWord( Convert.ToInt32( Value[ i ] ) ) ; }
	}
	public void		InsertShortString( string Value )
	{
		if( Value.Length > 255 ) Value = Value.Substring( 0 , 255 ) ;
		InsertByte( Value.Length ) ;
		for( int i = 0 ; i < Value.Length ; i++ ) { InsertWord( Convert.ToInt32( Value[ i ] ) ) ; }
	}
	public void		InsertLongString( string Value )
	{
		InsertInteger( Value.Length ) ;
		for( int i = 0 ; i < Value.Length ; i++ ) { InsertWord( Convert.ToInt32( Value[ i ] ) ) ; }
	}
	/// <summary>
	/// If the data runs out, ReadWord returns 0 and the remaining chars come back as zero chars.
	/// </summary>
	public string	ReadString(  )
	{
		System.Text.StringBuilder	SBuff = new System.Text.StringBuilder(   ) ;
		SBuff.Length = ReadWord(  ) ;
		for( int i = 0 ; i < SBuff.Length ; i++ ) SBuff[ i ] = Convert.ToChar( ReadWord(  ) ) ;
		return( SBuff.ToString(   ) ) ;
	}
	public string	ReadShortString(  )
	{
		System.Text.StringBuilder	SBuff = new System.Text.StringBuilder(   ) ;
		SBuff.Length = ReadByte(  ) ;
		for( int i = 0 ; i < SBuff.Length ; i++ ) SBuff[ i ] = Convert.ToChar( ReadWord(  ) ) ;
		return( SBuff.ToString(   ) ) ;
	}
	public string	ReadLongString(  )
	{
		System.Text.StringBuilder	SBuff = new System.Text.StringBuilder(   ) ;
		SBuff.Length = ReadInteger( ) ;
		for( int i = 0 ; i < SBuff.Length ; i++ ) SBuff[ i ] = Convert.ToChar( ReadWord(  ) ) ;
		return( SBuff.ToString(   ) ) ;
	}
	public void		MarkInsertPos() { InsertPos = Buff.Length ; }

	//Packすることによってビットを転置し、CRCを付加する
	private void	Pack(  )
	{
		// Rotates each byte left by two bits (0xC1 shifts to 0x304, which folds back to 0x07),
		// then appends the XOR of all rotated bytes as an integer whose upper three bytes are
		// zero.
		uint crc = 0 ;

		//２ビット、８ビットで転置
		for( int i = 0 ; i < Buff.Length ; i++ )
		{
			crc = Convert.ToUInt32( Buff[ i ] ) << 2 ;
			Buff[ i ] = Convert.ToChar( ( crc & 0xff00 ) >> 8 | ( crc & 0xff ) ) ;
		}
		crc = 0 ;
		for( int i = 0 ; i < Buff.Length ; i++ )
		{
			crc ^= Convert.ToUInt32( Buff[ i ] ) ;
		}
		AppendInteger( Convert.ToInt32( crc ) ) ;
 	}
	private bool	Unpack(  )
	{
		uint crc = 0 ;
		// Fails on fewer than four bytes or on a checksum mismatch; on failure Buff still holds
		// the rotated bytes and the checksum.
		if( Buff.Length < 4 ) return( false ) ;
		for( int i = 0 ; i < ( Buff.Length - 4 ) ; i++ )
		{
			crc ^= Convert.ToUInt32( Buff[ i ] ) ;
		}
		sp = Buff.Length - 4 ;
		if( ReadInteger(   ) != crc ) return( false ) ;
		sp = 0 ;
		Buff.Remove( Buff.Length - 4 , 4 ) ;	//CRC用の４バイトを取り除く
		for( int i = 0 ; i < Buff.Length ; i++ )
		{
			// Rotates right by two to undo Pack: 0x07 becomes 0x307, and shifting right by two
			// gives 0xC1 back.
			crc = Convert.ToUInt32( Buff[ i ] ) ;
			crc = ( ( crc & 3 ) << 8 ) | crc ;//ビットを戻す
			crc >>= 2 ;
			Buff[ i ] = Convert.ToChar( crc ) ;
		}
		return( true ) ;
 	}

    /// <summary>
    /// Emits six-bit groups from the lowest bits of each byte upward, so n bytes become ceil(8n/6)
    /// chars: one byte gives two, three bytes give four.
    /// </summary>
    public void UrlEncode(bool CheckCRC)
    {
        if (CheckCRC) Pack();

        System.Text.StringBuilder newBuff = new System.Text.StringBuilder();

        //最後にダミーの空白を追加
        Buff.Append(' ');

        int p = 0;
        // b is the bit offset inside Buff[p] and cycles through 0, 6, 4 and 2; at offsets 4 and 6
        // the group takes its top bits from the next byte.
        int b = 0;
        while (p < Buff.Length - 1)
        {
            int t;
            if (b == 0)
            {
                t = Convert.ToInt32(Buff[p]) & 0x3f;
            }
            else if (b <= 2)
            {
                t = Convert.ToInt32(Buff[p]) >> b & 0x3f;
            }
            else
            {
                //この場合６ビットが２バイトにまたがっている場合
                t = Convert.ToInt32(Buff[p]) >> b;
                // After the last real byte the next char is the padding space, whose bits shifted
                // left by 2 or 4 fall outside the mask, so the group is filled with zeros.
                t |= (Convert.ToInt32(Buff[p + 1]) << (8 - b) & 0x3f);
            }
            newBuff.Append(CodeTable[t]);
            b += 6;
            // The loop stops once every real byte is consumed, so the padding space itself is never
            // encoded alone.
            if (b >= 8) { b -= 8; p++; }
        }
        Buff = newBuff;
    }
 	/// <summary>
 	/// Any char not in CodeTable returns false at once; bits left over after the last full byte are
 	/// dropped, which discards the encoder's zero fill.
 	/// </summary>
 	public bool UrlDecode(bool CheckCRC)
    {
        System.Text.StringBuilder newBuff = new System.Text.StringBuilder();

        int b = 0;
        int word = 0;
        int w;
        for (int p = 0; p < Buff.Length; p++)
        {
            w = CodeTable.IndexOf(Buff[p]);
            if (w < 0) return false;

            if (b == 0)
            {
                word |= w;
                b += 6;
            }
            else if (b <= 2)
            {
                word = word | (w << b);
                b = (b + 6) % 8;
                if (b == 0) { newBuff.Append(Convert.ToChar(word)); word = 0; }
            }
            else
            {
                word = (word | (w << b)) & 255;
                b -= 2;
                newBuff.Append(Convert.ToChar(word));
                // Keeps the bits of w that did not fit into the byte just written.
                word = w >> (6 - b);
            }
        }
        Buff = newBuff;
        if (CheckCRC) return Unpack(); else return true;
    }

    private StringBuilder Buff = new System.Text.StringBuilder();
	private int sp = 0 ; //string pointer
	private int InsertPos = 0 ; //insert position
	/// <summary>
	/// Holds 64 symbols, so each six-bit value is its own index, and IndexOf maps a symbol back to
	/// that value.
	/// </summary>
	private static string CodeTable = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ*!" ;
}
}
