RUN = DESKTOP=stubs/desktop.txt LD_LIBRARY_PATH=stubs

bin/Test.exe: src/*.cs stubs/user32.c
	mkdir -p bin
	mcs -out:bin/Test.exe -r:System.Windows.Forms,System.Drawing src/*.cs
	gcc -shared -fPIC -o stubs/libuser32.so stubs/user32.c

run: bin/Test.exe
	$(RUN) mono bin/Test.exe

test: bin/Test.exe
	mcs -out:bin/Tests.exe -r:bin/Test.exe,System.Windows.Forms,System.Drawing tests/Tests.cs
	$(RUN) xvfb-run -a mono bin/Tests.exe
