#!/usr/bin/env bash
# Makes src/BusTickets/Resources/Resource.designer.cs from the resources with Debian's aapt
# (packages aapt and android-framework-res). aapt takes lower-case file names only, so it works on a
# lower-cased copy; the C# names keep the files' own case, as the app's code uses them.
set -euo pipefail
cd "$(dirname "$0")/src/BusTickets"
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
for d in Resources/layout Resources/drawable; do
  mkdir -p "$tmp/res/$(basename $d)"
  for f in $d/*; do
    b=$(basename "$f"); b=${b,,}; cp "$f" "$tmp/res/$(basename $d)/${b%.axml}$( [[ $b == *.axml ]] && echo .xml)"
  done
done
mkdir "$tmp/gen"
aapt package -f -m -J "$tmp/gen" -M Properties/AndroidManifest.xml -S "$tmp/res" \
  -I /usr/share/android-framework-res/framework-res.apk
python3 - "$tmp/gen" > Resources/Resource.designer.cs <<'PY'
import glob, os, re, sys
java = open(glob.glob(sys.argv[1] + '/**/R.java', recursive=True)[0]).read()
files = {os.path.splitext(f)[0].lower(): os.path.splitext(f)[0]
         for d in ('Resources/layout', 'Resources/drawable') for f in os.listdir(d)}
print('// Made by make-resource-designer.sh from the resources, with aapt: the ids of the app\'s layouts,')
print('// drawables and views.')
print('[assembly: global::Android.Runtime.ResourceDesignerAttribute("BusTickets.Resource", IsApplication = true)]\n')
print('namespace BusTickets\n{\n\tpublic partial class Resource\n\t{')
for kind, body in re.findall(r'public static final class (\w+) \{(.*?)\n    \}', java, re.S):
    if kind not in ('drawable', 'id', 'layout'):
        continue
    print('\t\tpublic partial class %s\n\t\t{' % kind.capitalize())
    for name, value in re.findall(r'public static final int (\w+)=(0x[0-9a-f]+);', body):
        print('\t\t\tpublic const int %s = %s;' % (files.get(name, name) if kind != 'id' else name, value))
    print('\t\t}')
print('\t}\n}')
PY
