/*
 * Runs a server for an absent camera: it prints the transfer ID for the server's own start ticks
 * and for ticks one higher, then calls OnTransfer. The overrides below supply a grey ramp of the
 * size given on the command line and print the display data.
 */
using System;
using GrabServer;

// width, height, colour depth
int[] size = args.Length == 3 ? Array.ConvertAll(args, int.Parse) : new[] { 640, 480, 8 };
using (var server = new CameraServer(size[0], size[1], size[2])) {
	Console.WriteLine("transfer ID: 0x{0:X}", server.OnGetTransferID(server.StartTicks, 0));
	Console.WriteLine("other ticks: 0x{0:X}", server.OnGetTransferID(server.StartTicks + 1, 0));
	server.OnTransfer();
}

// server for a camera that is not here: it grabs a grey ramp of the size given
unsafe class CameraServer(int lWidth, int lHeight, int lColorDepth) : CGrabServer
{
	byte[]	m_Image;

	public uint StartTicks => m_StartTicks;
	public override bool grab() => lWidth * lHeight > 0;
	public override byte* getImageRAW(out int width, out int height, out int colordepth, out bool pBottomUp)
	{
	    // Bytes per pixel, rounded up: 8 bits give 1, 12 give 2, 24 give 3.
	    int	bytes = (lColorDepth + 7) / 8;

	    (width, height, colordepth, pBottomUp) = (lWidth, lHeight, lColorDepth, false);
	    m_Image = GC.AllocateArray<byte>(lWidth * lHeight * bytes, true);	// pinned: it never moves
	    for (int i = 0; i < m_Image.Length; i++)
		m_Image[i] = (byte)(i / bytes % lWidth * 255 / lWidth);
	    // The array is pinned, so this address stays usable after the fixed block until the next
	    // call replaces m_Image.
	    fixed (byte* p = m_Image)
		return p;
	}
	public override void startDisplay()
	{
	    Console.WriteLine("display: {0} x {1}, {2} bits, DIB size {3}", m_dwImageWidth, m_dwImageHeight, m_BitsPerPixel,
			      getDibSize((int)m_dwImageWidth, (int)m_dwImageHeight, m_BitsPerPixel));
	}
	public override bool getSettingData(out string data) { data = m_SettingData; return true; }
	public override bool doSettingDialog() => false;
	public override eSettingError setSettingData(string data) { m_SettingData = data; return eSettingError.SET_ERR_OK; }
	public override void closeServer() { }
}
