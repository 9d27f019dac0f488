# Stand-in for MaxMind's GeoLite2-City build: writes a City .mmdb from the networks of a JSON file.
# Usage: perl build-mmdb.pl networks.json GeoLite2-City.mmdb
use strict;
use warnings;
use JSON::PP;
use MaxMind::DB::Writer::Tree;

my ($input, $output) = @ARGV;
open my $in, '<:raw', $input or die "$input: $!";
my $networks = JSON::PP->new->utf8->relaxed->decode(do { local $/; <$in> });
my %types = (city => 'map', country => 'map', names => 'map', iso_code => 'utf8_string', en => 'utf8_string', de => 'utf8_string');
my $tree = MaxMind::DB::Writer::Tree->new(
    ip_version => 6,
    record_size => 24,
    database_type => 'GeoLite2-City',
    languages => ['en', 'de'],
    description => { en => 'Stand-in GeoLite2-City database' },
    remove_reserved_networks => 0,
    map_key_type_callback => sub { $types{ $_[0] } },
);
$tree->insert_network($_, $networks->{$_}) for sort keys %$networks;
open my $out, '>:raw', $output or die "$output: $!";
$tree->write_tree($out);
close $out or die "$output: $!";
